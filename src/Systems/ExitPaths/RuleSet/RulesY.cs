/*
 * Serializable row layout rules with the Y interval listed first. They hold item offsets along X
 * and Z, an interval count and the space after it for each axis, and a per-row override count.
 */
using UnityEngine;

namespace Systems.ExitPaths.RuleSet
{


    [System.Serializable]
    public struct RulesY
    {
        public float OffsetBetweenItemsX;
        public float OffsetBetweenItemsZ;
        public int FirstIntervalY;
        public float SpaceYAfterFirstInterval;
        public int FirstIntervalX;
        public float SpaceXAfterFirstInterval;

        [Tooltip("Only used in Germany currently. This is the max number of seats being placed in a row, as long as the placed item number is lower than FirstIntervalX.")]
        public int FirstIntervalYOverride;
    }
}
