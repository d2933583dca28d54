/*
 * Keeps a registry of sliding walls in a set, so adding a wall twice stores it once and removing
 * an absent wall does nothing.
 */
using Model.Behaviour;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.Scripting;
using Zenject;

namespace Systems
{
    public class MoveSliderWallSystem
    {
        private readonly HashSet<MoveSliderWall> walls = new HashSet<MoveSliderWall>();
        public IEnumerable<MoveSliderWall> Walls => walls;

        public void Add(MoveSliderWall wall)
        {
            walls.Add(wall);
        }

        public void Remove(MoveSliderWall wall)
        {
            walls.Remove(wall);
        }
    }
}
