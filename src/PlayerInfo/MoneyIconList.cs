/*
 * Maps each currency parameter to its sprite, using a config asset at Resources path
 * "Params/MoneyIconList". The first Instance read loads it and builds the lookup from
 * ResourceIcons; later reads reuse it. GetIcon goes through Instance, so the asset loads on
 * demand.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PlayerInfo
{
    [System.Serializable()]
    public class MoneyIcon
    {
        public Money.Param Type;
        public Sprite Icon;
    }

    [CreateAssetMenu(fileName = "Assets/Resources/Params/MoneyIconList", menuName = "GameConfigs/PlayerInfo/MoneyIconList", order = 1)]
    public class MoneyIconList : ScriptableObject
    {
        public ResourceIcon[] ResourceIcons;

        private Dictionary<Money.Param, Sprite> icons;
        private static MoneyIconList instance = null;
        public static MoneyIconList Instance
        {
            get
            {
                if (instance != null)
                {
                    return instance;
                }

                instance = (MoneyIconList)Resources.Load("Params/MoneyIconList", typeof(MoneyIconList));
                instance.FillIcons();

                return instance;
            }
        }

        private void FillIcons()
        {
            icons = new Dictionary<Money.Param, Sprite>();
            for (int i = 0; i < ResourceIcons.Length; i++)
            {
                // Dictionary.Add throws if two entries share a parameter.
                icons.Add(ResourceIcons[i].ResourceType, ResourceIcons[i].Icon);
            }
        }

        public static Sprite GetIcon(Money.Param type)
        {
            // A parameter with no entry throws KeyNotFoundException.
            return Instance.icons[type];
        }
    }

    [System.Serializable()]
    public class ResourceIcon
    {
        public Sprite Icon;
        public Money.Param ResourceType;
    }
}
