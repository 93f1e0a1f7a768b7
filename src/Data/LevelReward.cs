/*
 * Describes one reward as a kind plus a text Value, which is parsed on demand as a map ID, a
 * currency price, a unit with experience, or a case key. For prices and units, Value holds
 * comma-separated tokens: the first names the item and the last carries the amount.
 */
using System;
using UnityEngine;
using PlayerInfo;

namespace Data
{
    [Serializable()]
    public class LevelReward
    {
        [Serializable]
        public enum RewardType
        {
            Unit,
            Map,
            Case,
            Money,
            Skin
        }

        public RewardType Type;
        public string Value;

        public int MapId
        {
            get
            {
                int id;

                // Gives 0 when Value isn't an integer.
                int.TryParse(Value, out id);

                return id;
            }
        }

        public Price Price
        {
            get
            {
                // Example: "crystal,50" gives PremiumMoney 50, and "75" alone gives Money 75
                // because its single token is both name and amount; an amount that fails to parse
                // becomes 0.
                string[] data = Value.Split(',');

                PlayerInfo.Money.Param type = PlayerInfo.Money.Param.Money;

                try
                {
                    switch (data[0].ToLower())
                    {
                        case "coin":
                            type = PlayerInfo.Money.Param.Money;
                            break;
                        case "crystal":
                            type = PlayerInfo.Money.Param.PremiumMoney;
                            break;
                        default:
                            // Other names are parsed against Param case-insensitively; a number,
                            // such as a bare amount, or a failure leaves Money in place.
                            if (!int.TryParse(data[0], out _))
                            {
                                type = (PlayerInfo.Money.Param)Enum.Parse(typeof(PlayerInfo.Money.Param), data[0], true);
                            }
                            break;
                    }
                }
                catch { }

                int.TryParse(data[data.Length - 1], out int amount);

                return new Price(type, amount);
            }
        }

        public bool GetUnit(out PlayerInfo.Units.Unit unit, out int experience)
        {
            // The first token is looked up as a unit and the last is parsed as experience, 0 if
            // not a number. The result is true if either succeeds, so "name,30" returns true even
            // when no such unit exists.
            string[] data = Value.Split(',');

            unit = PlayerInfo.Units.Get(data[0]);

            return int.TryParse(data[data.Length - 1], out experience) || unit != null;
        }

        public LevelReward Clone => MemberwiseClone() as LevelReward;

        public Case Case => CaseList.GetCase(Value);
    }
}
