/*
 * Groups the Table components under an item by the item's InstanceID, with one TableMessagePack
 * per Table on the item or its active children.
 */
using Main.Galmeno.Application.Model.Behaviour;
using MessagePack;
using Model.Behaviour;
using System.Linq;

namespace Systems.Persistence.MessagePacks
{
    [MessagePackObject]
    public class TableGroupMessagePack
    {
        [Key(0)] public int FileID;

        [Key(1)] public TableMessagePack[] TableMessagePacks;

        /// <summary>
        /// MessagePack uses this to deserialize.
        /// </summary>
        public TableGroupMessagePack() { }

        public TableGroupMessagePack(Item item)
        {
            this.FileID = item.InstanceID;
            this.TableMessagePacks = item.GetComponentsInChildren<Table>()
                .Select(t => new TableMessagePack(t))
                .ToArray();
        }
    }
}
