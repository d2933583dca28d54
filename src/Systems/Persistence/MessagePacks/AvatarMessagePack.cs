/*
 * Serializable snapshot of the first-person avatar: a cursor-lock flag, world position, world
 * rotation and local scale, under MessagePack keys 0 to 3.
 */
using MessagePack;
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;
using JetBrains.Annotations;

namespace Systems.Persistence.MessagePacks {
    [MessagePackObject]
    public class AvatarMessagePack {
        [Key(0)] public  bool Enabled;
        [Key(1)] public Vector3 Position;
        [Key(2)] public Quaternion Rotation;
        [Key(3)] public Vector3 LocalScale;

        [UsedImplicitly]
        public AvatarMessagePack() { }

        public AvatarMessagePack(FirstPersonController fps) {
            // Enabled stores whether mouse look locks the cursor, not whether the avatar object is
            // active.
            Enabled = fps.m_MouseLook.lockCursor;
            Position = fps.transform.position;
            Rotation = fps.transform.rotation;
            LocalScale = fps.transform.localScale;
        }
    }
}
