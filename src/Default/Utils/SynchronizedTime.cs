/*
 * Keeps a game clock that advances with Android's milliseconds-since-boot counter instead of the
 * device wall clock. The clock is seeded from the last saved value or, on first run, from UTC now,
 * and can be moved forward once by a Unix timestamp fetched from a server. It also counts played
 * days against a rolling next-day mark. Init creates the single persistent instance and must run
 * before Time, DaysPlayed or TimeToDayUpdate, which read it. State is written to SavePrefs every 3
 * seconds and on quit, focus loss and pause.
 */
using UnityEngine;
using System;
using System.Collections;
using Dordevel;

namespace Default.Utils
{
    public class SynchronizedTime : MonoBehaviour
    {
        public const string TIME_SERVER_ADRESS = "http://api.timeserver.example/timestamp.php";

        /// <summary>
        /// The environment variable of the same name points the game at another server.
        /// </summary>
        public static string ServerAddress => Environment.GetEnvironmentVariable("TIME_SERVER_ADRESS") ?? TIME_SERVER_ADRESS;

        private static SynchronizedTime _instantinate;
        private static AndroidJavaClass _timerReceiver;
        /// <summary>
        /// Clock value matching the boot-timer reading in _lastTimerTime; each update adds the
        /// timer difference here and stores the new reading.
        /// </summary>
        private DateTime _currentTime;
        private long _lastTimerTime;
        private Coroutine _serverSynchroCoroutine;

        private int _playedDays;
        /// <summary>
        /// Moment at which the played-day counter next goes up; saved under "LastDayUpdate".
        /// </summary>
        private DateTime _nextDayUpdate;

        public static bool Initialized { get; private set; }
        public bool Synchronized { get; private set; }

        #region Static Util

        public static void Init()
        {
            if (_instantinate != null) return;

            _instantinate = new GameObject("SynchronizedTime").AddComponent<SynchronizedTime>();
            _instantinate.Load();
            Initialized = true;
        }

        private void Load()
        {
            DontDestroyOnLoad(this);
            Synchronized = false;
            if (Dordevel.SavePrefs.HasKey("LastSynchroTime", true))
            {
                _currentTime = new DateTime(Dordevel.SavePrefs.Get<long>("LastSynchroTime", 0L, true));
                _lastTimerTime = Dordevel.SavePrefs.Get<long>("LastTimerTime", 0L, true);
                // Time since the last save is added from the boot timer: saved 600000 and now
                // 660000 adds 60 seconds. A lower reading, as after a reboot, adds nothing and
                // keeps the saved clock.
                long currentTimerTime = SynchronizedTime.GetBootTime();
                if (currentTimerTime > _lastTimerTime)
                {
                    _currentTime = _currentTime.AddMilliseconds(currentTimerTime - _lastTimerTime);
                }
                _lastTimerTime = currentTimerTime;
            }
            else
            {
                _currentTime = DateTime.UtcNow;
                _lastTimerTime = SynchronizedTime.GetBootTime();
            }
            _playedDays = Dordevel.SavePrefs.GetInt("PlayedDays", 0, true);

            if (Dordevel.SavePrefs.HasKey("LastDayUpdate", true))
            {
                _nextDayUpdate = new DateTime(Dordevel.SavePrefs.Get<long>("LastDayUpdate", 0L, true));
            }
            else
            {
                // On first run the first day counts one day from now.
                _nextDayUpdate = Time.AddDays(1);
            }

            _serverSynchroCoroutine = StartCoroutine("SynchronizeCoroutine");
            StartCoroutine("SaveCoroutine");
        }

        public static void Save()
        {
            if (_instantinate == null) return;

            // Reading Time here also brings the clock up to date before it is stored.
            Dordevel.SavePrefs.Set<long>("LastSynchroTime", Time.Ticks, true);
            Dordevel.SavePrefs.Set<long>("LastTimerTime", _instantinate._lastTimerTime, true);
            Dordevel.SavePrefs.SetInt("PlayedDays", _instantinate._playedDays, true);
            Dordevel.SavePrefs.Set<long>("LastDayUpdate", _instantinate._nextDayUpdate.Ticks, true);
        }

        public static DateTime Time
        {
            get
            {
                _instantinate.UpdateTime();
                return _instantinate._currentTime;
            }
        }

        void UpdateTime()
        {
            long currentTimerTime = GetBootTime();
            // A reading lower than the stored one leaves both the clock and the stored reading
            // unchanged.
            if (currentTimerTime < _lastTimerTime) return;
            _currentTime = _currentTime.AddMilliseconds(currentTimerTime - _instantinate._lastTimerTime);
            _lastTimerTime = currentTimerTime;
        }

        public static void TimeForward(float seconds)
        {
        }
        #endregion

        #region Server Synchro

        IEnumerator SynchronizeCoroutine()
        {
            WaitForSeconds tryDelay = new WaitForSeconds(5f);
            while (!Synchronized)
            {
                WWW request = new WWW(ServerAddress);
                yield return request;
                long unixTime = 0;
                // The response body is read as Unix seconds; text that does not parse, or zero,
                // leaves unixTime at 0 and retries after 5 seconds.
                long.TryParse(request.text, out unixTime);
                request.Dispose();
                if (unixTime > 0)
                {
                    DateTime startTime = new DateTime(1970, 01, 01, 0, 0, 0, DateTimeKind.Unspecified);

                    DateTime gotTime = startTime.AddSeconds(unixTime);

                    // The server can only move the clock forward; an earlier server time ends the
                    // loop without setting Synchronized, and no further attempt is made.
                    if (gotTime > Time)
                    {
                        _currentTime = gotTime;
                        _lastTimerTime = SynchronizedTime.GetBootTime();
                        Synchronized = true;
                    }

                    break;
                }
                yield return tryDelay;
            }
            _serverSynchroCoroutine = null;
        }

        public static long GetBootTime()
        {
            if (_timerReceiver == null)
            {
                _timerReceiver = new AndroidJavaClass("android.os.SystemClock");
            }
            // Android's elapsedRealtime counts milliseconds since boot, including deep sleep, and
            // needs the Android runtime.
            return _timerReceiver.CallStatic<long>("elapsedRealtime");
        }

        #endregion

        #region Other

        IEnumerator SaveCoroutine()
        {
            // WaitForSeconds follows UnityEngine.Time.timeScale, so the interval is 3 seconds of
            // scaled game time.
            WaitForSeconds saveDelay = new WaitForSeconds(3f);
            while (true)
            {
                yield return saveDelay;
                SynchronizedTime.Save();
            }
        }

        void OnApplicationQuit()
        {
            SynchronizedTime.Save();
        }

        void OnApplicationFocus(bool hasFocus)
        {
            if (!hasFocus)
            {
                SynchronizedTime.Save();
            }
        }

        void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                SynchronizedTime.Save();
            }
        }

        #endregion

        public static int DaysPlayed
        {
            get
            {
                RefreshDays();
                return _instantinate._playedDays;
            }
        }

        static void RefreshDays()
        {
            // Catches up any number of missed days: a mark 2.5 days past moves forward three
            // times, adding 3 days and leaving the mark half a day ahead.
            while (_instantinate._nextDayUpdate < Time)
            {
                _instantinate._playedDays += 1;
                _instantinate._nextDayUpdate = _instantinate._nextDayUpdate.AddDays(1);
            }
        }

        public static TimeSpan TimeToDayUpdate
        {
            get
            {
                RefreshDays();
                // After RefreshDays this is zero or positive.
                return _instantinate._nextDayUpdate - Time;
            }
        }

    }
}
