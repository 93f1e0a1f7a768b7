using System.Collections.Generic;
using UnityEngine;

namespace Dordevel
{
    /// <summary>
    /// Texts by key for the chosen language, read from Resources/Localization/&lt;Language&gt;, a
    /// text file of "key&lt;tab&gt;text" lines. A language without a file falls back to English,
    /// and a key without a text shows as the key itself.
    /// </summary>
    public static class Localizator
    {
        private const string keyLanguage = "Localizator_Language";

        private static Dictionary<string, string> texts;

        public static string s(string key)
        {
            return localized(key);
        }

        public static string localized(string key)
        {
            if (texts == null)
            {
                texts = Load(GetLanguage()) ?? Load(SystemLanguage.English) ?? new Dictionary<string, string>();
            }

            string text;
            return key != null && texts.TryGetValue(key, out text) ? text : key;
        }

        public static SystemLanguage GetLanguage()
        {
            return (SystemLanguage)PlayerPrefs.GetInt(keyLanguage, (int)Application.systemLanguage);
        }

        /// <summary>
        /// Saves the choice and re-localizes every text on screen.
        /// </summary>
        public static void SetLanguage(SystemLanguage language)
        {
            PlayerPrefs.SetInt(keyLanguage, (int)language);
            PlayerPrefs.Save();
            texts = null;

            foreach (LocalizeText text in Object.FindObjectsOfType<LocalizeText>())
            {
                text.Localize();
            }
        }

        private static Dictionary<string, string> Load(SystemLanguage language)
        {
            TextAsset file = Resources.Load<TextAsset>("Localization/" + language);
            if (file == null)
            {
                return null;
            }

            Dictionary<string, string> result = new Dictionary<string, string>();
            foreach (string line in file.text.Split('\n'))
            {
                string[] parts = line.TrimEnd('\r').Split('\t');
                if (parts.Length >= 2)
                {
                    result[parts[0]] = parts[1].Replace("\\n", "\n");
                }
            }

            return result;
        }
    }
}
