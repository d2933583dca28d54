/*
 * Converts a TableMessagePack to and from a three-element MessagePack array: two floats,
 * distribution and offset, and a SpawnSeatsRectangular.Side value. The floats go straight to the
 * writer; Side goes through the formatter that the resolver supplies for it.
 */
using Systems.Persistence.MessagePacks;
using MessagePack;
using MessagePack.Formatters;
using UnityEngine;
using MessagePack.Resolvers;

namespace MessagePack.Formatters.Systems.Persistence.MessagePacks
{
    public sealed class TableMessagePackFormatter : IMessagePackFormatter<global::Systems.Persistence.MessagePacks.TableMessagePack>
    {
        public void Serialize(ref MessagePackWriter writer, global::Systems.Persistence.MessagePacks.TableMessagePack value, MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }
            
            IFormatterResolver formatterResolver = options.Resolver;
            writer.WriteArrayHeader(3);
            // distribution and offset are both floats, so positions 0 and 1 must not be exchanged:
            // reading would still succeed, but the two values would swap.
            writer.Write(value.distribution);
            writer.Write(value.offset);
            formatterResolver.GetFormatterWithVerify<global::Model.Behaviour.TableUtilities.SpawnSeatsRectangular.Side>().Serialize(ref writer, value.side, options);
        }

        public global::Systems.Persistence.MessagePacks.TableMessagePack Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }
            
            options.Security.DepthStep(ref reader);
            IFormatterResolver formatterResolver = options.Resolver;
            int rangeNum = reader.ReadArrayHeader();
            // If the array is shorter than three, the unread members keep this constructor's
            // values.
            global::Systems.Persistence.MessagePacks.TableMessagePack result = new global::Systems.Persistence.MessagePacks.TableMessagePack();
            for (int i = 0; i < rangeNum; i++)
            {
                switch (i)
                {
                    case 0:
                        result.distribution = reader.ReadSingle();
                        continue;
                    case 1:
                        result.offset = reader.ReadSingle();
                        continue;
                    case 2:
                        // Side is read back with the same resolver formatter that wrote it, so the
                        // resolver must be set up the same way when saving and when loading.
                        result.side = formatterResolver.GetFormatterWithVerify<global::Model.Behaviour.TableUtilities.SpawnSeatsRectangular.Side>().Deserialize(ref reader, options);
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
