using UnityEngine;

namespace Default.Utils
{
    /// <summary>
    /// Keeps a float split into a random offset and remainder so the raw field never holds the
    /// value.
    /// </summary>
    public class SFloat
    {
        private float _Value;
        private int offset;

        public float Value
        {
            get
            {
                return _Value + offset;
            }
            set
            {
                // A new offset on every set changes the stored bits even for the same value.
                offset = Random.Range(-123456, 123456);
                _Value = value - offset;
            }
        }

        public SFloat(float value = 0f)
        {
            Value = value;
        }

        public override string ToString()
        {
            return string.Format("{0}", Value);
        }
    }
}
