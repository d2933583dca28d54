/*
 * Stores an item's instance ID together with one light pack for each ToggleableLight under the
 * item, in the order GetComponentsInChildren returns them. That search includes the item's own
 * object and skips inactive objects.
 */
using System.Linq;
using Main.Galmeno.Application.Model.Behaviour;
using MessagePack;
using Model.Behaviour;


namespace Systems.Persistence.MessagePacks
{
    [MessagePackObject(false)]
    public class ToggleableLightGroupMessagePack
    {
        [Key(0)]
        public int FileID;
        [Key(1)]
        public ToggleableLightMessagePack[] ToggleableLightMessagePacks;

        public ToggleableLightGroupMessagePack()
        {
        }

        public ToggleableLightGroupMessagePack(Item item)
        {
            FileID = item.InstanceID;
            ToggleableLightMessagePacks = item.GetComponentsInChildren<ToggleableLight>().Select(t => new ToggleableLightMessagePack(t)).ToArray();
        }
    }
}
