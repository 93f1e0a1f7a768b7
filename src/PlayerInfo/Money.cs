/*
 * Holds the player's currencies and experience as persisted counters keyed "PlayerInfo_Money_"
 * plus the parameter name, mirrored in memory as SInt values. Init must run before any read or
 * change: it seeds defaults for missing keys, then loads every parameter. Set updates the store
 * and the in-memory copy, then raises OnParamChanged; Add and the Price overloads all go through
 * Set, while Check only compares. Price pairs a parameter with an amount and can be negated or
 * scaled.
 */
using System.Collections.Generic;
using UnityEngine;
using Dordevel;
using Default.Utils;

namespace PlayerInfo
{
    public static class Money
    {
        public enum Param : int { Money, PremiumMoney, Experience }
        private static Dictionary<Param, SInt> _values;

        public static void Init()
        {
            SetDefaults();

            _values = new Dictionary<Param, SInt>();

            // Relies on Param values running 0 to count−1 in order, so each loop index casts to a
            // parameter.
            for (int i = 0; i < System.Enum.GetNames(typeof(Param)).Length; i++)
            {
                _values.Add((Param)i, new SInt(SavePrefs.GetInt("PlayerInfo_Money_" + (Param)i, 0, true)));
            }
        }

        public static int Get(Param key)
        {
            return _values[key].Value;
        }

        public static void Set(Param key, int value)
        {
            // The store is written first, then memory, then listeners receive the new total.
            SavePrefs.SetInt("PlayerInfo_Money_" + key, value, true);
            _values[key].Value = value;

            if (OnParamChanged != null)
            {
                OnParamChanged.Invoke(key, value);
            }
        }

        public static void Add(Param key, int value)
        {
            // Totals never go below zero: 15 plus −20 is stored as 0.
            int plusValue = _values[key].Value + value;
            if (plusValue < 0)
            {
                plusValue = 0;
            }

            Set(key, plusValue);
        }

        public static bool Check(Param key, int value)
        {
            return _values[key].Value >= value;
        }

        public static void SetDefaults()
        {
            // Defaults on first run: 20 Money, 10 PremiumMoney, 0 Experience; keys that already
            // exist are left untouched.
            if (!SavePrefs.HasKey("PlayerInfo_Money_" + Param.Money, true))
            {
                SavePrefs.SetInt("PlayerInfo_Money_" + Param.Money, 20, true);
            }
            if (!SavePrefs.HasKey("PlayerInfo_Money_" + Param.PremiumMoney, true))
            {
                SavePrefs.SetInt("PlayerInfo_Money_" + Param.PremiumMoney, 10, true);
            }
            if (!SavePrefs.HasKey("PlayerInfo_Money_" + Param.Experience, true))
            {
                SavePrefs.SetInt("PlayerInfo_Money_" + Param.Experience, 0, true);
            }
        }

        public static void Add(Price price)
        {
            Add(price.Type, price.Value);
        }

        public static void Add(Price[] price, bool minus = false)
        {
            // With minus set, each amount is subtracted, as when paying a list of prices; Add's
            // floor at zero still applies.
            for (int i = 0; i < price.Length; i++)
            {
                if (minus)
                {
                    Add(price[i].Type, -price[i].Value);
                }
                else
                {
                    Add(price[i].Type, price[i].Value);
                }
            }
        }

        public static bool Check(Price price)
        {
            return Check(price.Type, price.Value);
        }

        public static bool Check(Price[] price)
        {
            // Every price must be affordable; an empty array passes.
            for (int i = 0; i < price.Length; i++)
            {
                if (!Check(price[i].Type, price[i].Value))
                {
                    return false;
                }
            }

            return true;
        }

        public static Event<Param, int> OnParamChanged = new Event<Param, int>();
    }

    [System.Serializable()]
    public class Price
    {
        public PlayerInfo.Money.Param Type;
        public int Value;

        public Price(PlayerInfo.Money.Param Type = PlayerInfo.Money.Param.Money, int amount = 0)
        {
            this.Type = Type;
            this.Value = amount;
        }

        /// <summary>
        /// Operators return new Price objects and leave their operands unchanged.
        /// </summary>
        public static Price operator -(Price x)
        {
            return new Price(x.Type, -x.Value);
        }

        public static Price operator *(Price x, int y)
        {
            return new Price(x.Type, x.Value * y);
        }

        public static Price operator *(int x, Price y)
        {
            return new Price(y.Type, y.Value * x);
        }
    }
}
