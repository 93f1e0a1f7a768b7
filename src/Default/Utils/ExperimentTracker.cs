/*
 * Assigns each experiment type to an experiment or control group, saves the choice in SavePrefs
 * under "experiment_" plus the type name, and reports it to Amplitude as a user property. Init
 * builds a static dictionary once. GetExperiment calls Init lazily. SetExperiment writes both the
 * saved key and the dictionary, so Init must have run before it is called.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using Dordevel;
using PlayerInfo;

namespace Default.Utils
{
    public static class ExperimentTracker
    {
        public enum ExperimentType
        {
            NoAbility,
            NoTutorial
        }

        /// <summary>
        /// Types listed here skip SavePrefs and Amplitude and are always false; with both enum
        /// values listed, every lookup currently returns false.
        /// </summary>
        private static ExperimentType[] inactiveExperiments = new ExperimentType[]{
            ExperimentType.NoAbility,
            ExperimentType.NoTutorial
        };

        static bool initialized = false;
        static Dictionary<ExperimentType, bool> experiments;
        public static void Init()
        {
            if (initialized)
            {
                return;
            }
            experiments = new Dictionary<ExperimentType, bool>();
            var values = Enum.GetValues(typeof(ExperimentType));
            for (var i = 0; i < values.Length; i++)
            {
                ExperimentType experimentType = (ExperimentType)values.GetValue(i);
                if (inactiveExperiments.Contains(experimentType))
                {
                    experiments.Add(experimentType, false);
                }
                else
                {
                    string prefName = "experiment_" + experimentType;
                    // A group is drawn only once per key; later runs read the saved value.
                    if (!Dordevel.SavePrefs.HasKey(prefName, false))
                    {
                        // Only a player whose GameStart statistic is still zero can join the
                        // experiment, at roughly even odds; anyone else without a saved key goes
                        // to control.
                        if (PlayerStatistics.Get(PlayerStatistics.ParamType.GameStart) == 0 && UnityEngine.Random.value > 0.5f)
                        {
                            // Experiment
                            Dordevel.SavePrefs.SetInt(prefName, 1, false);
                        }
                        else
                        {
                            // Control group
                            Dordevel.SavePrefs.SetInt(prefName, 0, false);
                        }
                        Dordevel.SavePrefs.Save();
                    }
                    experiments.Add(experimentType, Dordevel.SavePrefs.GetInt(prefName, 0, false) == 1);
                    Amplitude.Instance.setUserProperty(prefName, experiments[experimentType]);
                }
            }
            initialized = true;
        }

        public static bool GetExperiment(ExperimentType type)
        {
            Init();
            return experiments[type];
        }

        public static void SetExperiment(ExperimentType type, bool state)
        {
            string prefName = "experiment_" + type;
            Dordevel.SavePrefs.SetInt(prefName, (state ? 1 : 0), false);
            Dordevel.SavePrefs.Save();
            experiments[type] = state;
        }
    }

}
