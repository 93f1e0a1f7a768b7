using UnityEngine;

namespace Default.Utils
{
    /// <summary>
    /// Keeps a float split into a random offset and remainder so the raw field never holds the
    /// value.
    /// </summary>
    public class SFloat
    {
        private double _Value;
        private int offset;

        public float Value
        {
            get
            {
                return (float)(_Value + offset);
            }
            set
            {
                // A new offset on every set changes the stored bits even for the same value.
                offset = Random.Range(-123456, 123456);
                // The remainder is a double, so the fraction keeps its bits beside the offset.
                _Value = (double)value - offset;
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
