/*
 * Keeps named counters in a dictionary and persists them as two parallel int arrays, keys and
 * values, with usedKeys fixing the order so the arrays line up. Init loads the counters, records a
 * session, reports the fingerprint check and first-launch day to Amplitude, and loads or generates
 * the player name. Add stores the arrays but does not flush SavePrefs; flushing comes from Save
 * calls elsewhere, such as the end of Init.
 */
using System.Collections.Generic;

namespace PlayerInfo
{
    public static class PlayerStatistics
    {
        public enum ParamType
        {
            Session = 0,
            GameStart,
            GameOver,
            GameWon,
            Kill,
            Death,
            Damage,
            CasesGot,
            CasesOpen,
            CardsSold,
            CardsUpgrade,
            Shots,
            Hits
        }


        private static readonly Dictionary<ParamType, int> values = new Dictionary<ParamType, int>();
        private static readonly List<ParamType> usedKeys = new List<ParamType>();


        private static bool initialized = false;
        private static string playerName;
        public static void Init()
        {
            if (initialized)
                return;

            int[] keys = Dordevel.SavePrefs.Get("PlayerStatistics_keys", new int[0]);
            int[] vals = Dordevel.SavePrefs.Get("PlayerStatistics_values", new int[0]);
            int i;
            // Pairs are read up to the shorter array; a repeated key makes Dictionary.Add throw.
            for (i = 0; i < keys.Length && i < vals.Length; i++)
            {
                values.Add((ParamType)keys[i], vals[i]);
                usedKeys.Add((ParamType)keys[i]);
            }

            CheckFingerPrint();

            // On first launch the counter is bumped to 1 before logging, then bumped again, so the
            // logged value matches the launch number: launch one logs 1 and stores 2, launch two
            // logs 2 and stores 3.
            int session = Get(ParamType.Session);
            if (session == 0)
            {
                Add(ParamType.Session);
                session = 1;
            }

            Amplitude.Instance.logEvent("Start Session custom", new System.Collections.Generic.Dictionary<string, object> { { "session", session } });

            Add(ParamType.Session);

            // The install day is written once, as a UTC yyyyMMdd string, and reported on every
            // launch.
            if (!Dordevel.SavePrefs.HasKey("first_launch"))
                Dordevel.SavePrefs.Set("first_launch", System.DateTime.UtcNow.ToString("yyyyMMdd"));
            Amplitude.Instance.setUserProperty("inst_day", Dordevel.SavePrefs.Get("first_launch", System.DateTime.UtcNow.ToString("yyyyMMdd")));

            playerName = Dordevel.SavePrefs.GetString("PlayerName");
            if (string.IsNullOrEmpty(playerName))
            {
                playerName = Default.Utils.NameGenerator.GetName();
                Dordevel.SavePrefs.SetString("PlayerName", playerName);
            }

            Dordevel.SavePrefs.Save();
        }

        public static string Name
        {
            get { return playerName; }
            set 
            {
                playerName = value;
                Dordevel.SavePrefs.SetString("PlayerName", playerName);
                Dordevel.SavePrefs.Save();
            }
        }


        public static int Get(ParamType type)
        {
            if (values.ContainsKey(type))
                return values[type];
            return 0;
        }

        /// <summary>
        /// New types are appended to usedKeys too, keeping it in step with the dictionary for Save.
        /// </summary>
        public static void Add(ParamType type, int value = 1)
        {
            if (!values.ContainsKey(type))
            {
                values.Add(type, value);
                usedKeys.Add(type);
            }
            else
                values[type] += value;
            Save();
        }

        private static void Save()
        {
            int[] keys = new int[values.Count];
            int[] vals = new int[values.Count];
            for (int i = 0; i < usedKeys.Count; i++)
            {
                keys[i] = (int)usedKeys[i];
                vals[i] = values[usedKeys[i]];
            }
            Dordevel.SavePrefs.Set("PlayerStatistics_keys", keys);
            Dordevel.SavePrefs.Set("PlayerStatistics_values", vals);
        }

        private static void CheckFingerPrint()
        {
            // Reports only whether the fingerprint equals the fixed value, as a boolean user
            // property.
            Amplitude.Instance.setUserProperty("fingerprint_check", (Dordevel.Crypto.Crypto.GetFingerprint() == "af111c4bc8d06c495a74f19a7dba242e19d41b2a"));
        }
    }
}
