/*
 * Captures a Rotateable's X, Y and Z rotation as Euler angles. Each axis is read from the parent's
 * local rotation when that axis rotates around the parent, and from the object's own local
 * rotation otherwise. A flag records which source was used.
 */
using JetBrains.Annotations;
using MessagePack;
using UnityEngine;

namespace Systems.Persistence.MessagePacks
{
    [MessagePackObject]
    public class RotatableMessagePack
    {
        [Key(0)] public float RotationX;
        [Key(1)] public float RotationY;
        [Key(2)] public float RotationZ;

        /// <summary>
        /// These stay false unless the matching axis was read from the parent.
        /// </summary>
        [Key(3)] public bool RotAroundParentX;
        [Key(4)] public bool RotAroundParentY;
        [Key(5)] public bool RotAroundParentZ;

        [UsedImplicitly]
        public RotatableMessagePack()
        {
        }

        public RotatableMessagePack(Model.Behaviour.Rotateable rotateable)
        {
            if (rotateable.RotateAroundParentX)
            {
                // A parent transform must exist when the flag is set. Unity reports eulerAngles in
                // 0 to 360, so a -30° tilt is stored as 330.
                this.RotationX = rotateable.transform.parent.localRotation.eulerAngles.x;
                this.RotAroundParentX = true;
            }
            else
            {
                this.RotationX = rotateable.transform.localRotation.eulerAngles.x;
            }
            if (rotateable.RotateAroundParentY)
            {
                this.RotationY = rotateable.transform.parent.localRotation.eulerAngles.y;
                this.RotAroundParentY = true;
            }
            else
            {
                this.RotationY = rotateable.transform.localRotation.eulerAngles.y;
            }
            if (rotateable.RotateAroundParentZ)
            {
                this.RotationZ = rotateable.transform.parent.localRotation.eulerAngles.z;
                this.RotAroundParentZ = true;
            }
            else
            {
                this.RotationZ = rotateable.transform.localRotation.eulerAngles.z;
            }
        }
    }
    
}
