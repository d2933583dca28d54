/*
 * Keeps an icon above a target transform, copying the target's x and z each frame while keeping
 * the icon's own height.
 */
using Systems.ExitPaths.Data;
using UnityEngine;

namespace Systems.ExitPaths.Visualization
{
    public class AnchoredIcon : PositionedIcon
    {
        private Transform anchor;

        /// <summary>
        /// Aligns at once, so the icon is placed correctly before the next Update.
        /// </summary>
        public void AnchorAt(Transform target)
        {
            anchor = target;
            Realign();
        }

        public override void Realign()
        {
            Vector3 anchorPos = anchor.transform.position;
            transform.position = new Vector3(anchorPos.x, transform.position.y, anchorPos.z);
        }

        private void Update()
        {
            if(anchor != null)
            {
                Realign();
            }
        }
    }
}
