/*
 * Shows an experience amount as text, and does nothing when no label is assigned.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Hangar
{
    public class UIUnitExperience : MonoBehaviour
    {

        [SerializeField]
        private Text label;

        public void SetExperience(int amount)
        {
            if (label)
            {
                label.text = amount.ToString();
            }
        }
    }
}
