/*
 * Wraps each static unit definition in a Unit that reads and writes the player's progress in
 * SavePrefs: level, spare experience, unlocked skins and selected skin. Each persisted value is
 * read from SavePrefs on first access and cached in an SInt; setters update the cache, write
 * SavePrefs and raise OnUnitChanged, or OnUnitSelected for the skin choice. Init builds the
 * name-to-unit map that Get and the listing methods search, so it must run before them.
 */
using System;
using System.Collections.Generic;

using UnityEngine.Events;
using Default.Utils;

namespace PlayerInfo
{
    public static class Units
    {
        public class Unit
        {
            public readonly Data.UnitsInfo.Unit Info;

            public Unit(Data.UnitsInfo.Unit info)
            {
                Info = info;
            }
            public string Name
            {
                get
                {
                    return Info.Name;
                }
            }

            private string keyVacantExperience
            {
                get
                {
                    return string.Format("PlayerInfo_unit_{0}_vacantExperience", Name);
                }
            }
            /// <summary>
            /// Unused experience that LevelUp spends; it starts at 0.
            /// </summary>
            private SInt vacantExperience;
            public int VacantExperience
            {
                get
                {
                    if (vacantExperience == null)
                        vacantExperience = new SInt(Dordevel.SavePrefs.GetInt(keyVacantExperience, 0));
                    return vacantExperience.Value;
                }
                set
                {
                    if (vacantExperience == null)
                        vacantExperience = new SInt(value);
                    else
                        vacantExperience.Value = value;
                    // The value is saved before the event fires, so listeners see it stored.
                    Dordevel.SavePrefs.SetInt(keyVacantExperience, value);
                    OnUnitChanged.Invoke(this);
                }
            }

            public int ExperienceForNextLevel
            {
                get
                {
                    return Data.UnitsInfo.GetLevel(Level).Experience;
                }
            }

            private string keyLevel
            {
                get
                {
                    return string.Format("PlayerInfo_unit_{0}_level", Name);
                }
            }
            private SInt level;
            public int Level
            {
                get
                {
                    if (level == null)
                        level = new SInt(Dordevel.SavePrefs.GetInt(keyLevel, Info.InitialLevel));

                    return level.Value;
                }
                set
                {
                    if (level == null)
                        level = new SInt(value);
                    else
                        level.Value = value;

                    Dordevel.SavePrefs.SetInt(keyLevel, value);
                    OnUnitChanged.Invoke(this);
                }
            }

            public bool IsAvailable
            {
                get
                {
                    return Level > 0;
                }
            }

            private string keyAvailableSkins
            {
                get
                {
                    return string.Format("PlayerInfo_unit_{0}availableSkins", Name);
                }
            }
            private SInt availableSkins;
            private int AvailableSkins
            {
                get
                {
                    if (availableSkins == null)
                        availableSkins = new SInt(Dordevel.SavePrefs.GetInt(keyAvailableSkins, 1));
                    return availableSkins.Value;
                }
                set
                {
                    if (availableSkins == null)
                        availableSkins = new SInt(value);
                    else
                        availableSkins.Value = value;
                    Dordevel.SavePrefs.SetInt(keyAvailableSkins, value);
                    OnUnitChanged.Invoke(this);
                }
            }

            /// <summary>
            /// Checks only indexes below Info.SkinsCount, so bits beyond it are ignored.
            /// </summary>
            public List<int> GetAvailableSkins()
            {
                List<int> result = new List<int>();
                for (int i = 0; i < Info.SkinsCount; i++)
                    if ((AvailableSkins & (1 << i)) == (1 << i))
                        result.Add(i);
                return result;
            }

            public bool IsSkinAvailable(int skinId)
            {
                return (AvailableSkins & (1 << skinId)) == (1 << skinId);
            }

            public void SetSkinAvailable(int skinId)
            {
                // Goes through the setter, so each unlock is saved and raises OnUnitChanged.
                AvailableSkins |= (1 << skinId);
            }

            private string keySelectedSkin
            {
                get
                {
                    return string.Format("PlayerInfo_unit_{0}_selected_skin", Name);
                }
            }
            private SInt selectedSkin;
            public int SelectedSkin
            {
                get
                {
                    if (selectedSkin == null)
                        selectedSkin = new SInt(Dordevel.SavePrefs.GetInt(keySelectedSkin, 0));

                    // A stored choice whose skin is locked reads as 0; the cache changes but
                    // SavePrefs keeps the old value.
                    if (!IsSkinAvailable(selectedSkin.Value))
                        selectedSkin.Value = 0;

                    return selectedSkin.Value;
                }
                set
                {
                    int skinId = value;
                    // A locked skin is stored as 0, and OnUnitSelected fires either way.
                    if (!IsSkinAvailable(skinId))
                        skinId = 0;

                    if (selectedSkin == null)
                        selectedSkin = new SInt(skinId);
                    else
                        selectedSkin.Value = skinId;

                    Dordevel.SavePrefs.SetInt(keySelectedSkin, skinId);
                    OnUnitSelected.Invoke(this);
                }
            }

            public bool CanLevelUp
            {
                get
                {
                    return VacantExperience >= ExperienceForNextLevel;
                }
            }

            /// <summary>
            /// The cost is read at the current level before Level++ runs, so going from 3 to 4
            /// spends GetLevel(3).Experience. Each assignment saves and raises OnUnitChanged, so
            /// one call raises it twice.
            /// </summary>
            public bool LevelUp()
            {
                if (!CanLevelUp)
                    return false;
                VacantExperience -= ExperienceForNextLevel;
                Level++;
                return true;
            }

            /// <summary>
            /// Clears only experience and level; skins and the skin choice remain. Nulling the
            /// caches makes the next read reload from SavePrefs, giving 0 experience and
            /// InitialLevel.
            /// </summary>
            public void Reset()
            {
                Dordevel.SavePrefs.DeleteKey(keyVacantExperience);
                Dordevel.SavePrefs.DeleteKey(keyLevel);

                vacantExperience = null;
                level = null;
                OnUnitChanged.Invoke(this);
            }
        }



        /// <summary>
        /// A concrete subclass is needed because UnityEvent&lt;T0&gt; is abstract and cannot be
        /// constructed directly.
        /// </summary>
        private class UnityEventUnit : UnityEvent<Unit> { }
        public static readonly UnityEvent<Unit> OnUnitChanged = new UnityEventUnit();
        public static readonly UnityEvent<Unit> OnUnitSelected = new UnityEventUnit();

        private static readonly Dictionary<string, Unit> namedUnits = new Dictionary<string, Unit>();


        private const string keySelectedUnit = "PlayerInfo_unit_selected";
        public static Unit SelectedUnit
        {
            get
            {
                string selectedUnitName = Dordevel.SavePrefs.GetString(keySelectedUnit, string.Empty);
                // An unknown or empty stored name falls back to the first defined unit.
                return Get(selectedUnitName) ?? Get(Data.UnitsInfo.Units[0].Name);
            }
            set
            {

                if (value != null)
                    Dordevel.SavePrefs.SetString(keySelectedUnit, value.Name);
                else
                    Dordevel.SavePrefs.DeleteKey(keySelectedUnit);


                // Raises the resolved unit, so clearing the selection announces the fallback unit,
                // not null.
                OnUnitSelected.Invoke(SelectedUnit);
            }
        }


        /// <summary>
        /// No initialized guard: a second call adds the same names again and Dictionary.Add throws
        /// on the duplicate; duplicate names in the definitions throw too.
        /// </summary>
        public static void Init()
        {
            foreach (Data.UnitsInfo.Unit unitInfo in Data.UnitsInfo.Units)
            {
                Unit unit = new Unit(unitInfo);
                namedUnits.Add(unit.Name, unit);
            }
        }

        public static Unit Get(string name)
        {
            Unit result;
            // Unknown names give null rather than an exception.
            if (!namedUnits.TryGetValue(name, out result))
                return null;
            return result;
        }

        public static List<Unit> GetAllAvailable()
        {
            List<Unit> result = new List<Unit>();

            foreach (Unit unit in namedUnits.Values)
                if (unit.IsAvailable)
                    result.Add(unit);

            return result;
        }

        /// <summary>
        /// Collects units whose unlocked skins number fewer than SkinsCount, whether or not the
        /// unit is available.
        /// </summary>
        public static List<Unit> GetAllMissingSkin()
        {
            List<Unit> result = new List<Unit>();

            foreach (Unit unit in namedUnits.Values)
                if (unit.GetAvailableSkins().Count < unit.Info.SkinsCount)
                    result.Add(unit);

            return result;
        }

        public static List<Unit> GetAllAvailableMissingSkin()
        {
            List<Unit> result = new List<Unit>();

            foreach (Unit unit in namedUnits.Values)
                if (unit.IsAvailable && unit.GetAvailableSkins().Count < unit.Info.SkinsCount)
                    result.Add(unit);

            return result;
        }
    }
}
