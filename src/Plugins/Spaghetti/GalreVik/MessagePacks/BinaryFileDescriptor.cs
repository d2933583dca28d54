/*
 * Carries a file's source, name and raw bytes, MessagePack-serialized as an array ordered by keys
 * 0 to 2.
 */
using JetBrains.Annotations;
using MessagePack;
using UnityEngine;
using UnityEngine.Networking;

namespace Plugins.Spaghetti.GalreVik.MessagePacks
{
    [MessagePackObject]
    public class BinaryFileDescriptor
    {
        [Key(0)]
        public string Source;

        [Key(1)]
        public string FileName;

        [Key(2)]
        public byte[] Bytes;
    }
}
