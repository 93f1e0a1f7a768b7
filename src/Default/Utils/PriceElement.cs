/*
 * Shows a price as an icon plus a number. Every overload ends by activating the GameObject, and
 * the icon's object is hidden whenever the sprite is null.
 */
using UnityEngine;
using UnityEngine.UI;
using PlayerInfo;

namespace Default.Utils
{
    public class PriceElement : MonoBehaviour
    {
        [SerializeField] Image icon;
        [SerializeField] Text count;

        public void Show(PlayerInfo.Price price)
        {
            Show(PlayerInfo.MoneyIconList.GetIcon(price.Type), price.Value);
        }

        public void Show(Sprite sprite, int value)
        {
            icon.sprite = sprite;
            icon.gameObject.SetActive(sprite != null);
            Show(value);
        }

        public void Show(int value)
        {
            count.text = value.ToString();
            gameObject.SetActive(true);
        }
    }
}
