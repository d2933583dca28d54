/*
 * An asset that groups an array of RuleSet assets under one country-level entry.
 */
using UnityEngine;

namespace Systems.ExitPaths.RuleSet
{
    [CreateAssetMenu(fileName = "RuleSetCountryContainer",
        menuName = "GoinPlaces/ExitPaths/RuleSetCountryContainer")]
    public class RuleSetCountryContainer : ScriptableObject
    {
        public RuleSet[] RuleSetsCounties;
    }
}
