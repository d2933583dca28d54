/*
 * Keeps the list of wall GameObjects given at construction and returns that same list reference
 * from Walls.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Plugins.GalreVik.BoxImporter
{
    public class BoxIcons
    {
        private readonly List<GameObject> walls;
        public BoxIcons(List<GameObject> walls)
        {
            this.walls = walls;
        }

        public List<GameObject> Walls()
        {
            return walls;
        }
    }
}
