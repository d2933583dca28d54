using Systems;
using UnityEngine;
using Zenject;

namespace Model.Behaviour
{
    // A sliding partition wall: dragged in the plan, it follows the drag's share along its own x axis only; the
    // MoveSliderWallSystem knows every wall (saved in presets).
    public class MoveSliderWall : MonoBehaviour
    {
        public bool LockedPosition;

        private MoveSliderWallSystem system;
        private Vector3 moveStart;
        private bool moving;

        [Inject]
        private void Inject(MoveSliderWallSystem moveSliderWallSystem)
        {
            system = moveSliderWallSystem;
            system.Add(this);
        }

        private void OnDestroy()
        {
            system?.Remove(this);
        }

        public void StartMove()
        {
            moveStart = transform.position;
            moving = true;
        }

        public void Move(Vector3 delta)
        {
            if (!moving || LockedPosition) return;
            var axis = transform.right;
            transform.position = moveStart + axis * Vector3.Dot(delta, axis);
        }

        public void StopMove()
        {
            moving = false;
        }
    }
}
