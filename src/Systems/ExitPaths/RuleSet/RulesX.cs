/*
 * Serializable row layout rules. They hold item offsets along X and Z, and for each axis an
 * interval count and the extra space after it. An override count applies to seats per row.
 */
using UnityEngine;

namespace Systems.ExitPaths.RuleSet
{

    [System.Serializable]
    public struct RulesX
    {
        public float OffsetBetweenItemsX;
        public float OffsetBetweenItemsZ;
        public int FirstIntervalX;
        public float SpaceXAfterFirstInterval;
        public int FirstIntervalY;
        public float SpaceYAfterFirstInterval;

        [Tooltip("Only used in Germany currently. This is the max number of seats being placed in a row, as long as the placed item number is lower than FirstIntervalX.")]
        public int FirstIntervalXOverride;
    }
}
