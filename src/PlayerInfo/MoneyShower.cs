/*
 * UI element that shows the current amount and icon for one Money parameter, keeping the amount
 * current through Money.OnParamChanged until it is destroyed.
 */
using UnityEngine.UI;
using UnityEngine;

namespace PlayerInfo
{
    public class MoneyShower : MonoBehaviour
    {
        [SerializeField] private Image icon;
        [SerializeField] private Text count;
        [SerializeField] private Money.Param type;

        void Start()
        {
            // Money.Init must already have run; the widget subscribes before reading the current
            // value.
            Money.OnParamChanged.AddListener(Refresh);

            count.text = Money.Get(type).ToString();

            if (icon != null)
            {
                icon.sprite = PlayerInfo.MoneyIconList.GetIcon(type);
            }
        }

        void Refresh(Money.Param paramType, int value)
        {
            // Every parameter change is broadcast to all listeners, so changes to other parameters
            // are ignored.
            if (paramType != type)
            {
                return;
            }

            count.text = value.ToString();
        }

        private void OnDestroy()
        {
            // Unsubscribes so the static event no longer calls into a destroyed widget.
            Money.OnParamChanged.RemoveListener(Refresh);
        }
    }
}
