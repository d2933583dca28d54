/*
 * Switches a fixed set of lights on or off together.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

namespace Systems
{
    public class LightingSystem
    {
        private readonly List<Light> realtimeSuns;

        public LightingSystem(IEnumerable<Light> suns)
        {
            // ToList copies the sequence once, so lights added to the source afterwards are not
            // controlled.
            realtimeSuns = suns.ToList();
        }

        public void EnableSuns()
        {
            foreach (var s in realtimeSuns)
            {
                s.enabled = true;
            }
        }

        public void DisableSuns()
        {
            foreach (var s in realtimeSuns)
            {
                s.enabled = false;
            }
        }
    }
}
