/*
 * Packs a booth and every Booth component beneath it into one record, keyed by the root booth's
 * InstanceID.
 */
using System.Linq;
using MessagePack;
using Main.Galmeno.Application.Model.Behaviour;

namespace Systems.Persistence.MessagePacks {
    [MessagePackObject]
    public class BoothGroupMessagePack {
        [Key(0)] 
        public int FileID;

        [Key(1)]
        public BoothMessagePack[] BoothMessagePacks;

        public BoothGroupMessagePack(){}
        
        public BoothGroupMessagePack(Booth booth) {
            FileID = booth.InstanceID;
            // GetComponentsInChildren also returns the root booth itself, so the array includes an
            // entry for the same booth as FileID.
            BoothMessagePacks = booth.GetComponentsInChildren<Booth>().Select(t => new BoothMessagePack(t)).ToArray();
        }
    }
}
