/*
 * Groups the settings of every Chroma component on an item and its descendants under the item's
 * InstanceID, so they serialize as one record.
 */
using System.Linq;
using MessagePack;
using Main.Galmeno.Application.Model.Behaviour;

namespace Systems.Persistence.MessagePacks {
    [MessagePackObject]
    public class ChromaGroupMessagePack {
        [Key(0)] 
        public int FileID;

        [Key(1)]
        public ChromaMessagePack[] ChromaMessagePacks;

        public ChromaGroupMessagePack() {}
        
        public ChromaGroupMessagePack(Item item) {
            FileID = item.InstanceID;
            // An item with no Chroma components gives an empty array.
            ChromaMessagePacks = item.GetComponentsInChildren<Model.Behaviour.Chroma>().Select(p => new ChromaMessagePack(p)).ToArray();
        }
    }
}
