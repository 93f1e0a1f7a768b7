// Stands in for UnityEngine.TextAsset: a text file asset.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        string content;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            content = text ?? "";
        }

        public string text => content;
        /// <summary>
        /// UTF-8 of the text here; Unity gives the asset file's raw bytes.
        /// </summary>
        public byte[] bytes => Encoding.UTF8.GetBytes(text);

        public override string ToString()
        {
            return text;
        }
    }
}
