/*
 * Serializable requirement pairing a type with a numeric value; Available is always false and
 * ToString returns an empty string.
 */
using UnityEngine;

namespace Default.Utils
{
    [System.Serializable]
    public class Requirement
    {
        public enum RequirementType
        {
            Level
        }

        public bool Available
        {
            get
            {
                return false;
            }
        }

        public RequirementType Type;
        public float Value;

        public override string ToString()
        {
            return string.Empty;
        }

        /// <summary>
        /// Returns true for a null or empty array and false as soon as any element is unavailable,
        /// so with Available fixed at false any non-empty array gives false.
        /// </summary>
        public static bool AvaibleMass(Requirement[] requirements)
        {
            bool available = true;
            if (requirements != null)
            {
                for (int i = 0; i < requirements.Length; i++)
                {
                    if (!requirements[i].Available)
                    {
                        available = false;
                        break;
                    }
                }
            }

            return available;
        }
    }
}
