/*
 * Holds the parameters for filling an area with copies of a placeable: the step sizes on X and Z,
 * the total count, the counts per row and column, the mouse position and the target surfaces.
 */
using UnityEngine;

namespace Model.Placement {
    public class MarqueeBlueprint {
        public Placeable Placeable;

        public double StepSizeX;

        public double StepSizeZ;

        public double Count;

        public Vector3 MousePos;

        public int CountOfItemsPerRow;

        public int CountOfItemsPerColumn;

        public Surface[] Surfaces;
        
        /// <summary>
        /// Stores each argument as given without checking it; the surfaces array reference is kept,
        /// not copied.
        /// </summary>
        public MarqueeBlueprint(
            Placeable placeable, double stepSizeX, double stepSizeZ, double count,
            Vector3 mousePos, int countOfItemsPerRow, int countOfItemsPerColumn,
            Surface[] surfaces) {
            Placeable = placeable;
            StepSizeX = stepSizeX;
            StepSizeZ = stepSizeZ;
            Count = count;
            MousePos = mousePos;
            CountOfItemsPerRow = countOfItemsPerRow;
            CountOfItemsPerColumn = countOfItemsPerColumn;
            Surfaces = surfaces;
        }
    }
}
