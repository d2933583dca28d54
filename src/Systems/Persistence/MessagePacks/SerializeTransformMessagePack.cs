/*
 * Plain keyed record of an object's enabled flag, position, rotation, local scale and a path
 * string, filled in by whoever creates it.
 */
using MessagePack;
using UnityEngine;

namespace Systems.Persistence.MessagePacks
{
    [MessagePackObject]
    public class SerializeTransformMessagePack
    {
        [Key(0)] public bool Enabled;
        [Key(1)] public Vector3 Position;
        [Key(2)] public Quaternion Rotation;
        [Key(3)] public Vector3 LocalScale;
        [Key(4)] public string Path;
    }
}
