/*
 * Stores an item's instance ID together with one seat pack for each TableSeat under the item, in
 * the order GetComponentsInChildren returns them. That search includes the item's own object and
 * skips inactive objects.
 */
using System.Linq;
using Main.Galmeno.Application.Model.Behaviour;
using MessagePack;
using Model.Behaviour;

namespace Systems.Persistence.MessagePacks
{
    [MessagePackObject(false)]
    public class TableSeatGroupMessagePack
    {
        public TableSeatGroupMessagePack()
        {
        }

        public TableSeatGroupMessagePack(Item item)
        {
            FileID = item.InstanceID;
            TableSeatMessagePacks = item.GetComponentsInChildren<TableSeat>()
                .Select(t => new TableSeatMessagePack(t)).ToArray();
        }

        [Key(0)] public int FileID;
        [Key(1)] public TableSeatMessagePack[] TableSeatMessagePacks;
    }
}
