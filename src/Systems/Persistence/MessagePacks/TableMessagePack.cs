/*
 * Saves a table's seat layout from its SpawnTableSeats component. Distribution and offset are
 * always copied, but side is copied only when the component is the rectangular variant; otherwise
 * side keeps its default enum value. The empty constructor is used by the deserializer.
 */
using JetBrains.Annotations;
using Model.Behaviour;
using Model.Behaviour.TableUtilities;
using MessagePack;


namespace Systems.Persistence.MessagePacks
{
    [MessagePackObject(false)]
    public class TableMessagePack
    {
        [UsedImplicitly]
        public TableMessagePack()
        {
        }

        public TableMessagePack(Table table)
        {
            SpawnTableSeats seats = table.GetComponent<SpawnTableSeats>();
            distribution = seats.Distribution;
            offset = seats.Offset;
            if (seats is SpawnSeatsRectangular rect)
            {
                side = rect.side;
            }
        }
        

        [Key(0)] public float         distribution;
        [Key(1)] public float         offset;
        [Key(2)] public SpawnSeatsRectangular.Side side;
    }
}
