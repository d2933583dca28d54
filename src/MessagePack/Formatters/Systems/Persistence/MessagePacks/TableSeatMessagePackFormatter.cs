/*
 * Converts a TableSeatMessagePack to and from a one-element MessagePack array holding the integer
 * personIndex.
 */
using Systems.Persistence.MessagePacks;
using MessagePack;
using MessagePack.Formatters;

namespace MessagePack.Formatters.Systems.Persistence.MessagePacks
{
    public sealed class TableSeatMessagePackFormatter : IMessagePackFormatter<global::Systems.Persistence.MessagePacks.TableSeatMessagePack>
    {
        public void Serialize(ref MessagePackWriter writer, global::Systems.Persistence.MessagePacks.TableSeatMessagePack value, MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }
            
            // The single value is still wrapped in an array of length 1, so later members can be
            // appended at new positions without changing position 0.
            writer.WriteArrayHeader(1);
            writer.Write(value.personIndex);
        }

        public global::Systems.Persistence.MessagePacks.TableSeatMessagePack Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }
            
            options.Security.DepthStep(ref reader);
            int rangeNum = reader.ReadArrayHeader();
            global::Systems.Persistence.MessagePacks.TableSeatMessagePack result = new global::Systems.Persistence.MessagePacks.TableSeatMessagePack();
            for (int i = 0; i < rangeNum; i++)
            {
                switch (i)
                {
                    case 0:
                        // ReadInt32 throws if the stored integer does not fit an int; an empty
                        // array leaves personIndex at its initial value.
                        result.personIndex = reader.ReadInt32();
                        continue;
                    default:
                        reader.Skip();
                        continue;
                }
            }

            reader.Depth--;
            return result;
        }
    }
}
