/*
 * Keeps all saved values in one in-memory dictionary. Init reads it from a single PlayerPrefs
 * string, and Save writes it back as hex of the serialized dictionary. Init must run before any
 * other member, because the others use data and preferences without null checks. Setters and
 * DeleteKey change only memory and bump a long version counter; nothing reaches PlayerPrefs until
 * Save. With useCrypto, values are serialized and encrypted to byte arrays, and keys may be
 * replaced by their SHA256 hash, so a value must be read back with the same flag and type it was
 * written with.
 */
using System.Collections.Generic;
using UnityEngine;
using Dordevel.Crypto;

namespace Dordevel
{
    public static class SavePrefs
    {
        #region Inner Classes

        /// <summary>
        /// Init loads this asset by the path "Dordevel/SavePreferences" under Resources, so moving
        /// or renaming it silently falls back to default Preferences.
        /// </summary>
        [CreateAssetMenu(fileName = "Assets/Resources/Dordevel/SavePreferences", menuName = "Dordevel/Config/SavePreferences", order = 1)]
        public class PreferencesSO : ScriptableObject
        {
            public Preferences Preferences;
        }

        [System.Serializable]
        public class Preferences
        {
            /// <summary>
            /// Name of the single PlayerPrefs entry that holds the whole hex-encoded store.
            /// </summary>
            public string PlayerPrefsKey = "SavePrefsData";
            /// <summary>
            /// Dictionary key of the change counter. Its value must be a boxed long, because
            /// Version casts it to long.
            /// </summary>
            public string VersionKey = "version";
            /// <summary>
            /// Dictionary key that this class only seeds with an int 0 and never updates.
            /// </summary>
            public string GlobalVersionKey = "globalversion";
            /// <summary>
            /// When false, useCrypto still encrypts values but leaves keys in plain text, so
            /// encrypted and plain entries share one key space.
            /// </summary>
            public bool UseCryptoToKeys = true;
        }
        #endregion

        #region Auxiliary Fields

        /// <summary>
        /// Holds raw boxed values for plain float, int and string entries and byte arrays for
        /// everything else; null until Init runs.
        /// </summary>
        static Dictionary<string, object> data = null;
        static Preferences preferences = null;
        #endregion

        public static bool Initialized
        {
            get => initialized;
        }

        /// <summary>
        /// Set only at the end of Init, so it stays false if Init throws before that point.
        /// </summary>
        static bool initialized = false;



        #region Functions
        //初始化，建议在 Awake 调用
        public static void Init()
        {
            if (initialized)
                return;

            // A missing asset falls back to default Preferences instead of failing.
            PreferencesSO preferenceAsset = Resources.Load<PreferencesSO>("Dordevel/SavePreferences");
            if (preferenceAsset != null)
            {
                preferences = preferenceAsset.Preferences;
            }
            else
            {
                preferences = new Preferences();
            }
            if (PlayerPrefs.HasKey(preferences.PlayerPrefsKey))
            {
                // Any failure to decode or deserialize is swallowed. data then stays null, so the
                // store starts empty below, and the old PlayerPrefs string is overwritten on the
                // next Save.
                try
                {
                    data = Crypto.Crypto.DeserializeFromBytes<Dictionary<string, object>>(Crypto.Crypto.ConvertFromHex(PlayerPrefs.GetString(preferences.PlayerPrefsKey)));
                }
                catch (System.Exception)
                {
                }
            }
            if (data == null)
            {
                // Only a fresh store is seeded; a loaded dictionary is used as it is. The version
                // is seeded as 0L so that the long cast in Version succeeds.
                data = new Dictionary<string, object>();
                if (!data.ContainsKey(preferences.GlobalVersionKey))
                {
                    data.Add(preferences.GlobalVersionKey, 0);
                }
                if (!data.ContainsKey(preferences.VersionKey))
                {
                    data.Add(preferences.VersionKey, 0L);
                }
            }
            initialized = true;
        }


        //保存数据
        public static void Save()
        {

            // Writes the whole dictionary at once. Changes made since the last call exist only in
            // memory until then.
            string context = Crypto.Crypto.ConvertToHex(Crypto.Crypto.SerializeToBytes(data));
            PlayerPrefs.SetString(preferences.PlayerPrefsKey, context);
        }

        public static long Version
        {
            get
            {
                // Throws if the key is missing or holds anything other than a boxed long.
                return (long)data[preferences.VersionKey];
            }
        }
        //全部删除
        public static void DeleteAll()
        {
            // PlayerPrefs.DeleteAll clears every PlayerPrefs key of the app, not only this store's
            // entry. The in-memory store is reset and re-seeded but not saved, so a later Save
            // writes the emptied store back.
            PlayerPrefs.DeleteAll();
            if (data != null)
            {
                data.Clear();
                data.Add(preferences.VersionKey, 0L);
                data.Add(preferences.GlobalVersionKey, 0);
            }

        }


        public static void DeleteKey(string key, bool useCrypto = false)
        {
            var cryptedKey = key;
            // The key is hashed only when both the argument and the preference allow it, the same
            // rule the getters and setters follow.
            if (useCrypto && preferences.UseCryptoToKeys)
            {
                cryptedKey = Crypto.Crypto.SHA256(key);
            }

            if (data.ContainsKey(cryptedKey))
            {
                data.Remove(cryptedKey);
            }
            // Counts as a change even when the key was absent.
            VersionIncr();
        }

        public static bool HasKey(string key, bool useCrypto = false)
        {
            var cryptedKey = key;
            if (useCrypto && preferences.UseCryptoToKeys)
            {
                cryptedKey = Crypto.Crypto.SHA256(key);
            }

            if (data.ContainsKey(cryptedKey))
            {
                return true;
            }
            return false;
        }



        public static float GetFloat(string key, float defaultValue = 0f, bool useCrypto = false)
        {
            // A plain entry is unboxed directly, so it must have been written by SetFloat without
            // crypto. A value stored by SetInt throws InvalidCastException here, because a boxed
            // int cannot be unboxed as float.
            if (!useCrypto)
            {
                if (data.ContainsKey(key))
                {
                    return (float)data[key];
                }
            }
            else
            {
                var cryptedKey = key;
                if (preferences.UseCryptoToKeys)
                {
                    cryptedKey = Crypto.Crypto.SHA256(key);
                }
                if (data.ContainsKey(cryptedKey))
                {
                    // Encrypted entries are byte arrays: they are decrypted, then deserialized
                    // back to float.
                    return Crypto.Crypto.DeserializeFromBytes<float>(Crypto.Crypto.Decrypt((byte[])data[cryptedKey]));
                }
            }

            return defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0, bool useCrypto = false)
        {
            if (!useCrypto)
            {
                if (data.ContainsKey(key))
                {
                    // A plain entry must hold a boxed int, as written by SetInt without crypto.
                    return (int)data[key];
                }
            }
            else
            {
                var cryptedKey = key;
                if (preferences.UseCryptoToKeys)
                {
                    cryptedKey = Crypto.Crypto.SHA256(key);
                }
                if (data.ContainsKey(cryptedKey))
                {
                    return Crypto.Crypto.DeserializeFromBytes<int>(Crypto.Crypto.Decrypt((byte[])data[cryptedKey]));
                }
            }
            return defaultValue;
        }

        public static string GetString(string key, string defaultValue = "", bool useCrypto = false)
        {
            if (!useCrypto)
            {
                if (data.ContainsKey(key))
                {
                    // A plain entry must hold a string; any other stored type throws
                    // InvalidCastException.
                    return (string)data[key];
                }
            }
            else
            {
                var cryptedKey = key;
                if (preferences.UseCryptoToKeys)
                {
                    cryptedKey = Crypto.Crypto.SHA256(key);
                }
                if (data.ContainsKey(cryptedKey))
                {
                    return Crypto.Crypto.DeserializeFromBytes<string>(Crypto.Crypto.Decrypt((byte[])data[cryptedKey]));
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// Unlike the typed getters, the plain branch also expects a byte array, because
        /// Set&lt;T&gt; serializes values even without crypto. An entry written by SetInt, SetFloat
        /// or SetString cannot be read here.
        /// </summary>
        public static T Get<T>(string key, T defaultValue, bool useCrypto = false)
        {
            if (!useCrypto)
            {
                if (data.ContainsKey(key))
                {
                    return Crypto.Crypto.DeserializeFromBytes<T>((byte[])data[key]);
                }
            }
            else
            {
                var cryptedKey = key;
                if (preferences.UseCryptoToKeys)
                {
                    cryptedKey = Crypto.Crypto.SHA256(key);
                }
                if (data.ContainsKey(cryptedKey))
                {
                    return Crypto.Crypto.DeserializeFromBytes<T>(Crypto.Crypto.Decrypt((byte[])data[cryptedKey]));
                }
            }
            return defaultValue;
        }



        /// <summary>
        /// Replaces whatever value is stored under the key, whatever its type.
        /// </summary>
        public static void SetFloat(string key, float value, bool useCrypto = false)
        {
            if (!useCrypto)
            {
                if (!data.ContainsKey(key))
                {
                    data.Add(key, value);
                }
                else
                {
                    data[key] = value;
                }
            }
            else
            {
                if (preferences.UseCryptoToKeys)
                {
                    // The key parameter itself is replaced by its hash, so the rest of the method
                    // uses the hashed key.
                    key = Crypto.Crypto.SHA256(key);
                }
                if (!data.ContainsKey(key))
                {
                    data.Add(key, Crypto.Crypto.Encrypt(Crypto.Crypto.SerializeToBytes<float>(value)));
                }
                else
                {
                    data[key] = Crypto.Crypto.Encrypt(Crypto.Crypto.SerializeToBytes<float>(value));
                }
            }
            VersionIncr();
        }

        public static void SetInt(string key, int value, bool useCrypto = false)
        {
            if (!useCrypto)
            {
                if (!data.ContainsKey(key))
                {
                    data.Add(key, value);
                }
                else
                {
                    data[key] = value;
                }
            }
            else
            {
                if (preferences.UseCryptoToKeys)
                {
                    key = Crypto.Crypto.SHA256(key);
                }
                if (!data.ContainsKey(key))
                {
                    data.Add(key, Crypto.Crypto.Encrypt(Crypto.Crypto.SerializeToBytes<int>(value)));
                }
                else
                {
                    data[key] = Crypto.Crypto.Encrypt(Crypto.Crypto.SerializeToBytes<int>(value));
                }
            }
            VersionIncr();
        }

        public static void SetString(string key, string value, bool useCrypto = false)
        {
            if (!useCrypto)
            {
                if (!data.ContainsKey(key))
                {
                    data.Add(key, value);
                }
                else
                {
                    data[key] = value;
                }
            }
            else
            {
                if (preferences.UseCryptoToKeys)
                {
                    key = Crypto.Crypto.SHA256(key);
                }
                if (!data.ContainsKey(key))
                {
                    data.Add(key, Crypto.Crypto.Encrypt(Crypto.Crypto.SerializeToBytes<string>(value)));
                }
                else
                {
                    data[key] = Crypto.Crypto.Encrypt(Crypto.Crypto.SerializeToBytes<string>(value));
                }
            }
            VersionIncr();

        }

        public static void Set<T>(string key, T value, bool useCrypto = false)
        {
            if (!useCrypto)
            {
                if (!data.ContainsKey(key))
                {
                    // Stores serialized bytes even without crypto, so only Get<T> can read this
                    // entry back.
                    data.Add(key, Crypto.Crypto.SerializeToBytes<T>(value));
                }
                else
                {
                    data[key] = Crypto.Crypto.SerializeToBytes<T>(value);
                }
            }
            else
            {
                if (preferences.UseCryptoToKeys)
                {
                    key = Crypto.Crypto.SHA256(key);
                }
                if (!data.ContainsKey(key))
                {
                    data.Add(key, Crypto.Crypto.Encrypt(Crypto.Crypto.SerializeToBytes<T>(value)));
                }
                else
                {
                    data[key] = Crypto.Crypto.Encrypt(Crypto.Crypto.SerializeToBytes<T>(value));
                }
            }
            VersionIncr();
        }

        /// <summary>
        /// Called by every setter and by DeleteKey; a version of 5 becomes 6. It reads Version, so
        /// the entry must already hold a long.
        /// </summary>
        static void VersionIncr()
        {
            data[preferences.VersionKey] = Version + 1;
        }
        #endregion
    }
}
