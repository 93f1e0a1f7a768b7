/*
 * Keeps the player's unopened cases in memory and in SavePrefs: timed cases, at most three, each
 * with an unlock time, and instant cases with no cap. Init loads both lists; AddCase routes a case
 * by its open time; OpenCase and OpenInstantCase remove it, save, and roll loot through
 * GenerateLoot. Every successful add or open saves the affected list, raises OnCasesAction and
 * logs an Amplitude event. Saves write whole in-memory lists, so Init must run before any add or
 * open, or stored entries would be overwritten.
 */
using System.Collections.Generic;
using System;

using Default.Utils;
using Data;

namespace PlayerInfo
{
    public static class PlayerCases
    {
        /// <summary>
        /// Raised with the case on each successful add or open, and by CaseBoost.
        /// </summary>
        public static readonly Event<Case> OnCasesAction = new Event<Case>();

        private const int maxCaseCount = 3;
        /// <summary>
        /// Timed cases; Init and AddCase both cap this list at maxCaseCount.
        /// </summary>
        private static List<CaseRow> cases = new List<CaseRow>();
        private static List<Case> instantCases = new List<Case>();

        private static bool initialized = false;
        public static void Init()
        {
            if (initialized)
                return;

            // Empty strings and entries past the third are dropped; a malformed string still
            // becomes a row, through the fallback in the CaseRow string constructor.
            string[] loadedCases = Dordevel.SavePrefs.Get("PlayerCases_Cases", new string[0], true);
            if (loadedCases != null)
            {
                for (int i = 0; i < loadedCases.Length; i++)
                {
                    if (string.IsNullOrEmpty(loadedCases[i]))
                        continue;
                    else if (cases.Count < maxCaseCount)
                        cases.Add(new CaseRow(loadedCases[i]));

                }
            }


            // Stored ids that CaseList no longer resolves are skipped.
            int[] loadedIC = Dordevel.SavePrefs.Get("PlayerCases_InstantCases", new int[0], true);
            foreach (int caseId in loadedIC)
            {
                Case @case = CaseList.GetCase(caseId);
                if (@case != null)
                    instantCases.Add(@case);
            }

            initialized = true;
        }

        public static bool AddCase(int caseId)
        {
            Case @case = CaseList.GetCase(caseId);
            return AddCase(@case);
        }

        /// <summary>
        /// Zero or negative TimeToOpen makes the case instant and bypasses the cap; a timed case
        /// arriving while three are held is lost, logged as case_lost, and the method returns
        /// false. For instant cases the logged case_count is the timed-case count.
        /// </summary>
        public static bool AddCase(Case @case)
        {
            if (@case == null)
            {
                return false;
            }
            else if (@case.TimeToOpen <= 0)
            {
                instantCases.Add(@case);
                SaveInstantCases();
                OnCasesAction.Invoke(@case);
                Amplitude.Instance.logEvent("case_get", new System.Collections.Generic.Dictionary<string, object> { { "id", @case.ID }, { "case_count", cases.Count } });


                PlayerStatistics.Add(PlayerStatistics.ParamType.CasesGot);
                return true;
            }
            else if (cases.Count >= maxCaseCount)
            {
                Amplitude.Instance.logEvent("case_lost", new System.Collections.Generic.Dictionary<string, object> { { "id", @case.ID } });
                return false;
            }
            else
            {
                cases.Add(new CaseRow(@case));
                SaveCases();
                OnCasesAction.Invoke(@case);
                Amplitude.Instance.logEvent("case_get", new System.Collections.Generic.Dictionary<string, object> { { "id", @case.ID }, { "case_count", cases.Count } });
                PlayerStatistics.Add(PlayerStatistics.ParamType.CasesGot);
                return true;
            }
        }
        public static bool AddCase(string caseName)
        {
            Case @case = CaseList.GetCase(caseName);
            return AddCase(@case);
        }


        public static int CaseCount
        {
            get
            {
                return cases.Count;
            }
        }
        public static int InstantCaseCount
        {
            get
            {
                return instantCases.Count;
            }
        }

        /// <summary>
        /// Returns the live row, so edits to it such as a new OpenAt persist only after SaveCases
        /// runs, as CaseBoost does.
        /// </summary>
        public static CaseRow GetCase(int index)
        {
            if (index < 0 || index >= cases.Count)
                return null;
            return cases[index];
        }
        public static Case GetInstantCase(int index)
        {
            if (index < 0 || index >= instantCases.Count)
                return null;
            return instantCases[index];
        }

        /// <summary>
        /// Refuses rows not in the list and rows whose OpenAt is still ahead of SynchronizedTime;
        /// the row is removed and saved before loot is rolled.
        /// </summary>
        public static CaseReward OpenCase(CaseRow caseRow)
        {
            if (caseRow == null || !cases.Contains(caseRow))
                return null;
            Case @case = CaseList.GetCase(caseRow.CaseID);
            if (@case == null || (caseRow.OpenAt - SynchronizedTime.Time).TotalSeconds > 0)
                return null;
            cases.Remove(caseRow);

            SaveCases();

            OnCasesAction.Invoke(@case);
            Amplitude.Instance.logEvent("case_open", new System.Collections.Generic.Dictionary<string, object> {{ "id", @case.ID }});
            PlayerStatistics.Add(PlayerStatistics.ParamType.CasesOpen);
            return GenerateLoot(@case);
        }

        public static CaseReward OpenInstantCase(Case @case)
        {
            if (@case == null || !instantCases.Contains(@case))
                return null;
            instantCases.Remove(@case);

            SaveInstantCases();

            OnCasesAction.Invoke(@case);
            Amplitude.Instance.logEvent("case_open", new System.Collections.Generic.Dictionary<string, object> { { "id", @case.ID } });
            PlayerStatistics.Add(PlayerStatistics.ParamType.CasesOpen);
            return GenerateLoot(@case);
        }

        /// <summary>
        /// Money rewards take a random Value from MinCount up to MaxCount exclusive, since Unity's
        /// integer Random.Range excludes the maximum; experience goes to the VacantExperience of a
        /// random available unit instead of Money. Skin rewards unlock the lowest locked skin of a
        /// random available unit that is still missing one.
        /// </summary>
        public static CaseReward GenerateLoot(Case @case)
        {

            CaseReward reward = new CaseReward();


            if (@case.Resourses != null)
                for (int i = 0; i < @case.Resourses.Length; i++)
                {
                    switch (@case.Resourses[i].reward.Type)
                    {
                        case LevelReward.RewardType.Money:
                            {
                                Price price = @case.Resourses[i].reward.Price;
                                price.Value = UnityEngine.Random.Range(@case.Resourses[i].MinCount, @case.Resourses[i].MaxCount);
                                if (price.Type == Money.Param.Experience)
                                {
                                    List<Units.Unit> units = Units.GetAllAvailable();
                                    reward.UnitName = units[UnityEngine.Random.Range(0, units.Count)].Name;
                                }
                                reward.Money.Add(price);
                                if (price.Type == Money.Param.Experience)
                                {
                                    // Each experience entry overwrites UnitName, so with several
                                    // such entries the reward names only the last unit.
                                    Units.Get(reward.UnitName).VacantExperience += price.Value;
                                }
                                else
                                {
                                    Money.Add(price);
                                }
                                break;
                            }

                        case LevelReward.RewardType.Skin:
                            {
                                List<Units.Unit> units = Units.GetAllAvailableMissingSkin();
                                if (units.Count == 0)
                                {
                                    UnityEngine.Debug.LogWarning("No unavailable skins found.");
                                    // With this fallback the chosen unit may already own every
                                    // skin; the loop below then unlocks nothing, yet SkinUnitName
                                    // is still set.
                                    units = Units.GetAllAvailable();
                                }
                                Units.Unit unit = units[UnityEngine.Random.Range(0, units.Count)];
                                for (int k = 0; k < unit.Info.SkinsCount; k++)
                                {
                                    if (!unit.IsSkinAvailable(k))
                                    {
                                        unit.SetSkinAvailable(k);
                                        break;
                                    }
                                }
                                reward.SkinUnitName = unit.Name;
                                break;
                            }

                        default:
                            break;
                    }

                }

            // Flushes SavePrefs once after all rewards are applied.
            Dordevel.SavePrefs.Save();
            return reward;
        }



        /// <summary>
        /// Persisted as "id|ticks", where ticks are the OpenAt DateTime ticks.
        /// </summary>
        [Serializable]
        public class CaseRow
        {
            public int CaseID;
            public DateTime OpenAt;
            public CaseRow(Case @case)
            {
                CaseID = @case.ID;
                // The unlock time counts from synchronized time, not the device clock.
                OpenAt = SynchronizedTime.Time.AddSeconds(@case.TimeToOpen);
            }
            /// <summary>
            /// Any parse failure, such as a missing separator or a non-numeric part, falls back to
            /// case 0 with a fresh timer, so a corrupt save entry still yields a row.
            /// </summary>
            public CaseRow(string data)
            {
                try
                {
                    string[] temp = data.Split('|');
                    CaseID = Convert.ToInt32(temp[0]);
                    OpenAt = new DateTime(Convert.ToInt64(temp[1]));
                }
                catch (Exception)
                {
                    CaseID = 0;
                    OpenAt = SynchronizedTime.Time.AddSeconds(CaseList.GetCase(0).TimeToOpen);
                }
            }

            public override string ToString()
            {
                return CaseID + "|" + OpenAt.Ticks;
            }
        }

        public class CaseReward
        {
            public List<Price> Money;
            public string SkinUnitName;
            public string UnitName;


            public CaseReward()
            {
                Money = new List<Price>();
            }

            public bool HasSkin
            {
                get
                {
                    return !string.IsNullOrEmpty(SkinUnitName);
                }
            }

            public int LootCount
            {
                get
                {
                    // Counts each money entry plus one for a skin; UnitName adds nothing.
                    return Money.Count + (HasSkin ? 1 : 0);
                }
            }
        }

        /// <summary>
        /// Rows are held by reference, so a caller that changed the row's OpenAt persists it here;
        /// the event fires only if the case id still resolves.
        /// </summary>
        public static void CaseBoost(CaseRow caseRow)
        {
            SaveCases();

            Case @case = CaseList.GetCase(caseRow.CaseID);
            if (@case != null)
                OnCasesAction.Invoke(@case);
        }

        public static void SaveCases()
        {
            // The local array shadows the field, hence the class-qualified references.
            string[] cases = new string[PlayerCases.cases.Count];
            for (int i = 0; i < PlayerCases.cases.Count; i++)
                cases[i] = PlayerCases.cases[i].ToString();
            Dordevel.SavePrefs.Set("PlayerCases_Cases", cases, true);
            Dordevel.SavePrefs.Save();

        }

        public static void SaveInstantCases()
        {

            // Only ids are stored; Init resolves them back through CaseList.
            int[] ic = new int[instantCases.Count];
            for (int i = 0; i < instantCases.Count; i++)
                ic[i] = instantCases[i].ID;

            Dordevel.SavePrefs.Set("PlayerCases_InstantCases", ic, true);
            Dordevel.SavePrefs.Save();
        }
    }
}
