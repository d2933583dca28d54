/*
 * Converts a TableGroupMessagePack to and from a two-element MessagePack array: an integer file
 * id, then an array of TableMessagePack entries. It has the same shape as the other group
 * formatters here, and each nested entry is handled by the TableMessagePack formatter from the
 * resolver.
 */
using Systems.Persistence.MessagePacks;
using MessagePack;
using MessagePack.Formatters;
using UnityEngine;
using MessagePack.Resolvers;

namespace MessagePack.Formatters.Systems.Persistence.MessagePacks
{
    public sealed class TableGroupMessagePackFormatter : IMessagePackFormatter<global::Systems.Persistence.MessagePacks.TableGroupMessagePack>
    {
        public void Serialize(ref MessagePackWriter writer, global::Systems.Persistence.MessagePacks.TableGroupMessagePack value, MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }
            
            IFormatterResolver formatterResolver = options.Resolver;
            // Position 0 is the id and position 1 the nested array; the read cases below use the
            // same positions.
            writer.WriteArrayHeader(2);
            writer.Write(value.FileID);
            formatterResolver.GetFormatterWithVerify<global::Systems.Persistence.MessagePacks.TableMessagePack[]>().Serialize(ref writer, value.TableMessagePacks, options);
        }

        public global::Systems.Persistence.MessagePacks.TableGroupMessagePack Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }
            
            options.Security.DepthStep(ref reader);
            IFormatterResolver formatterResolver = options.Resolver;
            int rangeNum = reader.ReadArrayHeader();
            // A one-element array sets only FileID and leaves TableMessagePacks as this
            // constructor leaves it.
            global::Systems.Persistence.MessagePacks.TableGroupMessagePack result = new global::Systems.Persistence.MessagePacks.TableGroupMessagePack();
            for (int i = 0; i < rangeNum; i++)
            {
                switch (i)
                {
                    case 0:
                        result.FileID = reader.ReadInt32();
                        continue;
                    case 1:
                        // Nil gives a null array, and an empty stored array gives an empty one.
                        result.TableMessagePacks = formatterResolver.GetFormatterWithVerify<global::Systems.Persistence.MessagePacks.TableMessagePack[]>().Deserialize(ref reader, options);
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
