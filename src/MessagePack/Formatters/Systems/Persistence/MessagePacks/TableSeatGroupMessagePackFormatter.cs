/*
 * Converts a TableSeatGroupMessagePack to and from a two-element MessagePack array: an integer
 * file id, then an array of TableSeatMessagePack entries that the resolver's formatter writes one
 * by one. Deserialize assigns by position and skips any element past index 1.
 */
using Systems.Persistence.MessagePacks;
using MessagePack;
using MessagePack.Formatters;
using UnityEngine;
using MessagePack.Resolvers;

namespace MessagePack.Formatters.Systems.Persistence.MessagePacks
{
    public sealed class TableSeatGroupMessagePackFormatter : IMessagePackFormatter<global::Systems.Persistence.MessagePacks.TableSeatGroupMessagePack>
    {
        public void Serialize(ref MessagePackWriter writer, global::Systems.Persistence.MessagePacks.TableSeatGroupMessagePack value, MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }
            
            IFormatterResolver formatterResolver = options.Resolver;
            writer.WriteArrayHeader(2);
            // The id is written in the most compact integer form; ReadInt32 below throws if the
            // stored value does not fit an int.
            writer.Write(value.FileID);
            formatterResolver.GetFormatterWithVerify<global::Systems.Persistence.MessagePacks.TableSeatMessagePack[]>().Serialize(ref writer, value.TableSeatMessagePacks, options);
        }

        public global::Systems.Persistence.MessagePacks.TableSeatGroupMessagePack Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }
            
            options.Security.DepthStep(ref reader);
            IFormatterResolver formatterResolver = options.Resolver;
            int rangeNum = reader.ReadArrayHeader();
            // A one-element array leaves TableSeatMessagePacks as this constructor leaves it.
            global::Systems.Persistence.MessagePacks.TableSeatGroupMessagePack result = new global::Systems.Persistence.MessagePacks.TableSeatGroupMessagePack();
            for (int i = 0; i < rangeNum; i++)
            {
                switch (i)
                {
                    case 0:
                        result.FileID = reader.ReadInt32();
                        continue;
                    case 1:
                        // A stored nil gives a null array; each element is read by the
                        // TableSeatMessagePack formatter.
                        result.TableSeatMessagePacks = formatterResolver.GetFormatterWithVerify<global::Systems.Persistence.MessagePacks.TableSeatMessagePack[]>().Deserialize(ref reader, options);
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
