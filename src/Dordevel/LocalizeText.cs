using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Dordevel
{
    /// <summary>
    /// Shows the localized text for ID on the Text beside it, again whenever ID or the language
    /// changes.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class LocalizeText : MonoBehaviour
    {
        [SerializeField] private string id;

        private Text text;

        /// <summary>
        /// Raised after each localization, so listeners can fill in the text's placeholders.
        /// </summary>
        public readonly UnityEvent OnLocalized = new UnityEvent();

        public Text Text
        {
            get
            {
                if (text == null)
                {
                    text = GetComponent<Text>();
                }

                return text;
            }
        }

        public string ID
        {
            get { return id; }
            set
            {
                id = value;
                Localize();
            }
        }

        private void Start()
        {
            Localize();
        }

        public void Localize()
        {
            if (string.IsNullOrEmpty(id))
            {
                return;
            }

            Text.text = Localizator.s(id);
            OnLocalized.Invoke();
        }

        public static string FirstLetterToUpper(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            return char.ToUpper(text[0]) + text.Substring(1);
        }
    }
}
