/*
 * Snapshots a MoveSliderWall's active flag and transform into a MessagePack record; the empty
 * constructor serves deserialization.
 */
using JetBrains.Annotations;
using MessagePack;
using Model.Behaviour;
using UnityEngine;

namespace Systems.Persistence.MessagePacks
{
    [MessagePackObject]
    public class MoveSliderWallMessagePack
    {
        [Key(0)] public bool Enabled;
        [Key(1)] public Vector3 Position;
        [Key(2)] public Quaternion Rotation;
        [Key(3)] public Vector3 LocalScale;

        [UsedImplicitly]
        public MoveSliderWallMessagePack()
        {
            // For default use
        }

        public MoveSliderWallMessagePack(MoveSliderWall wall)
        {
            // activeSelf is the wall's own flag, so a wall hidden only by an inactive parent still
            // saves as enabled.
            this.Enabled = wall.gameObject.activeSelf;
            this.Position = wall.transform.position;
            this.Rotation = wall.transform.rotation;
            // Scale is local, while the position and rotation above are world-space.
            this.LocalScale = wall.transform.localScale;
        }
    }
}
