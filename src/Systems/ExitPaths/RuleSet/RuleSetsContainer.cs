/*
 * Top-level asset that lists the per-country containers and is initialized by Zenject through
 * IInitializable. Initialize walks every rule set in every country container, so a null array at
 * either level throws there.
 */
using UnityEngine;
using Zenject;

namespace Systems.ExitPaths.RuleSet
{
    [CreateAssetMenu(fileName = "RuleSetContainer",
        menuName = "GoinPlaces/ExitPaths/RuleSetContainer")]
    public class RuleSetsContainer : ScriptableObject, IInitializable
    {
        [Tooltip("Containing the different rule sets for each region.")]
        public RuleSetCountryContainer[] RuleSetsCountries;

        public void Initialize()
        {
            foreach (RuleSetCountryContainer ruleSetCountry in RuleSetsCountries)
            {
                foreach (RuleSet ruleSet in ruleSetCountry.RuleSetsCounties)
                {
                }
            }
        }

        /// <summary>
        /// Log and LogWarning exist only when DEBUG_RULESETSCONTAINER is defined; otherwise calls
        /// to them are removed at compile time.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG_RULESETSCONTAINER")]
        private static void Log(string msg)
        {
        }

        [System.Diagnostics.Conditional("DEBUG_RULESETSCONTAINER")]
        private static void LogWarning(string msg)
        {
        }
    }
}
