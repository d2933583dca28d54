/*
 * Gives animation events public methods that turn every Collider on this object and its children
 * off, on, or each to its opposite state. Each call collects the colliders again, so colliders
 * added since the last call are included, while GetComponentsInChildren skips colliders on
 * inactive GameObjects.
 */
using UnityEngine;

namespace AnimationStuff
{
    public class AnimationEvents : MonoBehaviour
    {
        #region triggers
        public void DeactivateBoxCollider()
        {
            Collider[] colliders = this.GetComponentsInChildren<Collider>();

            foreach (var item in colliders)
            {
                item.enabled = false;
            }
        }

        public void ActivateBoxCollider()
        {
            Collider[] colliders = this.GetComponentsInChildren<Collider>();

            foreach (var item in colliders)
            {
                item.enabled = true;
            }
        }

        public void SwitchBoxCollider()
        {
            Collider[] colliders = this.GetComponentsInChildren<Collider>();

            foreach (var item in colliders)
            {
                item.enabled = !item.enabled;
            }
        }
        #endregion
    }
}
