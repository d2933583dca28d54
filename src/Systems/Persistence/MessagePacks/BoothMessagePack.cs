/*
 * Serializable record of one booth: its InstanceID as FileId, its exhibitor ID, and one
 * BoothItemMessagePack for each BoothItem on the booth or its descendants.
 */
using JetBrains.Annotations;
using System.Linq;
using MelnoRex.StandDesigner.Model.Mono;
using MessagePack;
#pragma warning disable 0618


namespace Systems.Persistence.MessagePacks {
    [MessagePackObject]
    public class BoothMessagePack {
        [Key(0)] 
        public int FileId;
        
        [Key(1)]
        public BoothItemMessagePack[] BoothItemMessagePacks;

        [Key(2)]
        public string ExhibitorID;

        [UsedImplicitly]
        public BoothMessagePack() { }

        public BoothMessagePack(Booth booth) {
            FileId = booth.InstanceID;
            // A booth with no BoothItem components gives an empty array, not null.
            BoothItemMessagePacks = booth.GetComponentsInChildren<BoothItem>().Select(x => new BoothItemMessagePack(x)).ToArray();
            ExhibitorID = booth.ExhibitorID;
        }

    }
}
