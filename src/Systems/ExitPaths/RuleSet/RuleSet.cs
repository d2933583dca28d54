/*
 * A ScriptableObject asset that groups three rule objects with the region ID they belong to,
 * created through the editor asset menu.
 */
using UnityEngine;

namespace Systems.ExitPaths.RuleSet
{
    [CreateAssetMenu(fileName = "RuleSet", menuName = "GoinPlaces/ExitPaths/RuleSet")]
    public class RuleSet : ScriptableObject
    {
        public RulesGala RulesGala;
        public RulesX RulesX;
        public RulesY RulesY;
        [Tooltip("Please set the correct county for this ruleset.")] public ExposedRegionID RegionIDForRuleset;
    }
}
