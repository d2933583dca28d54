/*
 * Serializable spacing rules for gala table layouts. They hold X and Z offsets between tables, two
 * interval counts per axis, the extra space after each interval, and a correction offset for
 * seats.
 */
using UnityEngine;

namespace Systems.ExitPaths.RuleSet
{

    [System.Serializable]
    public struct RulesGala
    {
        public float OffsetBetweenTablesX;
        public float OffsetBetweenTablesZ;
        public int FirstIntervalX;
        public int FirstIntervalY;
        public int SecondIntervalX;
        public int SecondIntervalY;
        public float SpaceXAfterFirstInterval;
        public float SpaceYAfterFirstInterval;
        public float SpaceXAfterSecondInterval;
        public float SpaceYAfterSecondInterval;

        [Tooltip("Established correction value for seats on gala tables. Ask Alex for value if not given.")]
        public float CorrectionOffset;
    }
}
