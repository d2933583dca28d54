/*
 * Collects one ColorableMessagePack for each Colorable on an item and its descendants, keyed by
 * the item's InstanceID, so the item's colours serialize together.
 */
using System.Linq;
using MessagePack;
using Main.Galmeno.Application.Model.Behaviour;
using Model.Behaviour.Colorables;

namespace Systems.Persistence.MessagePacks {
    [MessagePackObject]
    public class ColorableGroupMessagePack {
        [Key(0)] 
        public int FileID;

        [Key(1)]
        public ColorableMessagePack[] ColorableMessagePacks;

        public ColorableGroupMessagePack() {}
        
        public ColorableGroupMessagePack(Item item) {
            FileID = item.InstanceID;
            ColorableMessagePacks = item.GetComponentsInChildren<Colorable>().Select(c => new ColorableMessagePack(c)).ToArray();
        }
    }
}
