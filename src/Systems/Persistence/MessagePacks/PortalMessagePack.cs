/*
 * Records portal settings per item: the group ties an InstanceID to one entry per Portal in the
 * item's hierarchy, and each entry keeps the URL, scene name and box-room prefab ID.
 */
using JetBrains.Annotations;
using Main.Galmeno.Application.Model.Behaviour;
using MessagePack;
using Model.Behaviour;
using System.Linq;

namespace Systems.Persistence.MessagePacks
{
    [MessagePackObject]
    public class PortalGroupMessagePack
    {
        [Key(0)] public int FileID;
        [Key(1)] public PortalMessagePack[] PortalMessagePacks;

        public PortalGroupMessagePack() { }

        public PortalGroupMessagePack(Item item)
        {
            this.FileID = item.InstanceID;
            // GetComponentsInChildren includes the item's own object and skips inactive children
            // by default.
            this.PortalMessagePacks = item.GetComponentsInChildren<Model.Behaviour.Portal>().Select(p => new PortalMessagePack(p)).ToArray();
        }
    }

    [MessagePackObject]
    public class PortalMessagePack
    {
        [Key(0)] public string Url;
        [Key(1)] public string SceneName;
        [Key(2)] public int BoxRoomPrefabID;

        [UsedImplicitly]
        public PortalMessagePack() { }

        public PortalMessagePack(Portal portal)
        {
            // Values are read once at construction, so later portal edits are not reflected in
            // this pack.
            this.Url = portal.URLToLoad;
            this.SceneName = portal.selectedScene;
            this.BoxRoomPrefabID = portal.boxRoomPrefabID;
        }

    }
}
