/*
 * Checks that SavePrefs keeps what it stores across restarts: typed values, arrays, the crypto
 * flag, a cut-off save, and the clock read through SynchronizedTime. Each test calls
 * FreshStart.NewDevice and then runs one or two steps through FreshStart.Run, where a second step
 * asserts what the first one wrote. Every step calls SavePrefs.Init before any get or set, and a
 * step that writes for a later one calls SavePrefs.Save before Host.Quit.
 */
using System.Threading;
using Default.Utils;
using Dordevel;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SaveTests
    {
        [Fact]
        public void ProgressSurvivesARestart()
        {
            FreshStart.NewDevice();
            FreshStart.Run(WriteProgress);
            FreshStart.Run(ReadProgress);
        }

        static void WriteProgress()
        {
            SavePrefs.Init();
            // Values go in both plain and with the flag true, including a long, int arrays and a
            // string array that holds a pipe and an empty entry.
            SavePrefs.SetInt("coins", 25);
            SavePrefs.SetInt("crystals", 7, true);
            SavePrefs.SetFloat("volume", 0.5f);
            SavePrefs.SetFloat("secret", 1.25f, true);
            SavePrefs.SetString("name", "Player#3000");
            SavePrefs.SetString("hidden", "text", true);
            SavePrefs.Set<long>("ticks", 1234567890123L, true);
            SavePrefs.Set("maps", new[] { 0, 2 }, true);
            SavePrefs.Set("cases", new[] { "1|5", "" }, true);
            SavePrefs.Set("stats", new[] { 3, 4 });
            SavePrefs.Save();
            Host.Quit();
        }

        static void ReadProgress()
        {
            SavePrefs.Init();
            Assert.Equal(25, SavePrefs.GetInt("coins"));
            Assert.Equal(7, SavePrefs.GetInt("crystals", 0, true));
            Assert.Equal(0.5f, SavePrefs.GetFloat("volume"));
            Assert.Equal(1.25f, SavePrefs.GetFloat("secret", 0f, true));
            Assert.Equal("Player#3000", SavePrefs.GetString("name"));
            Assert.Equal("text", SavePrefs.GetString("hidden", "", true));
            Assert.Equal(1234567890123L, SavePrefs.Get<long>("ticks", 0L, true));
            Assert.Equal(new[] { 0, 2 }, SavePrefs.Get("maps", new int[0], true));
            Assert.Equal(new[] { "1|5", "" }, SavePrefs.Get("cases", new string[0], true));
            Assert.Equal(new[] { 3, 4 }, SavePrefs.Get("stats", new int[0]));
            // Ten Set calls came before the save, and the version read back is 10.
            Assert.Equal(10L, SavePrefs.Version);
        }

        [Fact]
        public void AGetterWithTheOtherCryptoFlagDoesNotFindTheKey()
        {
            FreshStart.NewDevice();
            FreshStart.Run(ReadWithTheOtherFlag);
        }

        static void ReadWithTheOtherFlag()
        {
            SavePrefs.Init();
            SavePrefs.SetInt("crypted", 1, true);
            SavePrefs.SetInt("plain", 2);
            // A key written with one flag is absent under the other: the getter returns the
            // default -1 and HasKey is false.
            Assert.Equal(-1, SavePrefs.GetInt("crypted", -1));
            Assert.False(SavePrefs.HasKey("crypted"));
            Assert.Equal(-1, SavePrefs.GetInt("plain", -1, true));
            Assert.False(SavePrefs.HasKey("plain", true));
            // DeleteKey on the plain key removes it for plain reads as well.
            SavePrefs.DeleteKey("plain");
            Assert.False(SavePrefs.HasKey("plain"));
        }

        [Fact]
        public void ACorruptSaveStartsEmptyProgress()
        {
            FreshStart.NewDevice();
            FreshStart.Run(CorruptTheSave);
            FreshStart.Run(ReadEmptyProgress);
        }

        static void CorruptTheSave()
        {
            SavePrefs.Init();
            SavePrefs.SetInt("coins", 25);
            SavePrefs.Save();
            // The stored save string is cut to its first 20 characters; Substring needs at least
            // that many characters to be there.
            PlayerPrefs.SetString("SavePrefsData", PlayerPrefs.GetString("SavePrefsData").Substring(0, 20));
            Host.Quit();
        }

        static void ReadEmptyProgress()
        {
            SavePrefs.Init();
            // The unreadable save gives no keys and version 0, so progress starts empty instead of
            // the start failing.
            Assert.Equal(-1, SavePrefs.GetInt("coins", -1));
            Assert.Equal(0L, SavePrefs.Version);
        }

        [Fact]
        public void TheClockGoesOnAfterTheDeviceRebooted()
        {
            FreshStart.NewDevice();
            FreshStart.Run(SaveBeforeAReboot);
            FreshStart.Run(ReadTheClock);
        }

        static void SaveBeforeAReboot()
        {
            SavePrefs.Init();
            // The last sync time is a fixed date, and the last timer reading is half of
            // long.MaxValue, far above a fresh reading.
            SavePrefs.Set<long>("LastSynchroTime", new System.DateTime(2026, 1, 1).Ticks, true);
            SavePrefs.Set<long>("LastTimerTime", long.MaxValue / 2, true);
            SavePrefs.Save();
            Host.Quit();
        }

        static void ReadTheClock()
        {
            SavePrefs.Init();
            SynchronizedTime.Init();
            System.DateTime first = SynchronizedTime.Time;
            // The clock resumes within five seconds of the saved sync time.
            Assert.InRange(first, new System.DateTime(2026, 1, 1), new System.DateTime(2026, 1, 1, 0, 0, 5));
            // After 50 ms the clock has moved past its first reading, so it keeps running instead
            // of holding the saved time.
            Thread.Sleep(50);
            Assert.True(SynchronizedTime.Time > first);
        }
    }
}
