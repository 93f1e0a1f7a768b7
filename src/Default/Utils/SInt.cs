/*
 * Holds an int as a random offset plus a remainder and draws a new offset on every set, so the
 * stored field differs from the visible value; setting 100 with offset 5000 stores -4900 and reads
 * back 100.
 */
using UnityEngine;

namespace Default.Utils
{
    public class SInt
    {
        private int _Value;
        private int offset;

        public int Value
        {
            get
            {
                return _Value + offset;
            }
            set
            {
                offset = Random.Range(-123456, 123456);
                _Value = value - offset;
            }
        }

        public SInt(int value = 0)
        {
            Value = value;
        }

        public override string ToString()
        {
            return string.Format("{0}", Value);
        }
    }
}
