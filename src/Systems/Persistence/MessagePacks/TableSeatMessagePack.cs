/*
 * Saves one seat as the index returned by PersonOnIndex, stored under key 0; the empty constructor
 * is used by the deserializer.
 */
using JetBrains.Annotations;
using MessagePack;
using Model.Behaviour;

namespace Systems.Persistence.MessagePacks
{
    [MessagePackObject(false)]
    public class TableSeatMessagePack
    {
        [UsedImplicitly]
        public TableSeatMessagePack()
        {
        }

        public TableSeatMessagePack(TableSeat tableSeat)
        {
            personIndex = tableSeat.PersonOnIndex();
        }

        [Key(0)] public int personIndex;
    }
}
