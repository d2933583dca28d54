using UnityEngine;

namespace Model.Behaviour
{
    /// <summary>
    /// A part of an item (a spotlight's head, say) that can be turned about the axes it allows, itself or by its parent.
    /// </summary>
    public class Rotateable : MonoBehaviour
    {
        public bool RotateableInX;
        public bool RotateableInY;
        public bool RotateableInZ;
        public bool RotateAroundParentX;
        public bool RotateAroundParentY;
        public bool RotateAroundParentZ;

        public void RotateEulerX(float angle)
        {
            if (RotateableInX)
                SetEuler(RotateAroundParentX, 0, angle);
        }

        public void RotateEulerY(float angle)
        {
            if (RotateableInY)
                SetEuler(RotateAroundParentY, 1, angle);
        }

        public void RotateEulerZ(float angle)
        {
            if (RotateableInZ)
                SetEuler(RotateAroundParentZ, 2, angle);
        }

        private void SetEuler(bool aroundParent, int axis, float angle)
        {
            var target = aroundParent ? transform.parent : transform;
            var euler = target.localRotation.eulerAngles;
            euler[axis] = angle;
            target.localRotation = Quaternion.Euler(euler);
        }
    }
}
