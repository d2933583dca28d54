using Systems;
using UnityEngine;
using Zenject;

namespace Model.Behaviour
{
    // A sliding partition wall: dragged in the plan, it follows the drag's share along its own x axis only, within
    // MinOffset..MaxOffset of where the scene placed it; the MoveSliderWallSystem knows every wall (saved in presets).
    public class MoveSliderWall : MonoBehaviour
    {
        public bool LockedPosition;
        public float MinOffset = -5f;
        public float MaxOffset = 5f;

        private MoveSliderWallSystem system;
        private Vector3 origin;
        private Vector3 moveStart;
        private bool moving;

        [Inject]
        private void Inject(MoveSliderWallSystem moveSliderWallSystem)
        {
            system = moveSliderWallSystem;
            system.Add(this);
        }

        private void Awake()
        {
            origin = transform.position;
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
            var along = Vector3.Dot(moveStart - origin, axis) + Vector3.Dot(delta, axis);
            transform.position = origin + axis * Mathf.Clamp(along, MinOffset, MaxOffset);
        }

        public void StopMove()
        {
            moving = false;
        }
    }
}
