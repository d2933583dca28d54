using Main.Galmeno.Application.Model.Behaviour;
using MessagePack;
using Model.Behaviour;
using System.Linq;

namespace Systems.Persistence.MessagePacks
{
    [MessagePackObject]
    public class RotateableGroupMessagePack
    {
        [Key(0)] public int FileID;
        [Key(1)] public RotatableMessagePack[] RotatableMessagePacks;

        [JetBrains.Annotations.UsedImplicitly]
        public RotateableGroupMessagePack() { }

        public RotateableGroupMessagePack(Item item)
        {
            this.FileID = item.InstanceID;
            this.RotatableMessagePacks = item.GetComponentsInChildren<Rotateable>()
                .Select(r => new RotatableMessagePack(r))
                .ToArray();
        }

        [System.Diagnostics.Conditional("DEBUG_ROTATEABLEGROUPMESSAGEPACK")]
        private static void Log(string msg)
        {
#if DEBUG_ROTATEABLEGROUPMESSAGEPACK
            UnityEngine.Debug.Log("[RoomableGroupMessagepack] "+msg);
#endif
        }
    }
}
