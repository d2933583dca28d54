/*
 * Converts a StreamViewerGroupMessagePack to and from a three-element MessagePack array: an
 * integer file id, an array of StreamViewerMessagePack entries and the isFixed flag. The nested
 * entries are written by the StreamViewerMessagePack formatter from the resolver; the id and flag
 * are written directly.
 */
using Systems.Persistence.MessagePacks;
using MessagePack;
using MessagePack.Formatters;
using UnityEngine;
using MessagePack.Resolvers;

namespace MessagePack.Formatters.Systems.Persistence.MessagePacks
{
    public sealed class StreamViewerGroupMessagePackFormatter : IMessagePackFormatter<global::Systems.Persistence.MessagePacks.StreamViewerGroupMessagePack>
    {
        public void Serialize(ref MessagePackWriter writer, global::Systems.Persistence.MessagePacks.StreamViewerGroupMessagePack value, MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }
            
            IFormatterResolver formatterResolver = options.Resolver;
            writer.WriteArrayHeader(3);
            writer.Write(value.FileID);
            formatterResolver.GetFormatterWithVerify<global::Systems.Persistence.MessagePacks.StreamViewerMessagePack[]>().Serialize(ref writer, value.StreamViewerMessagePacks, options);
            // isFixed is last, at position 2, so data holding only the first two elements still
            // loads, with isFixed left at the value the constructor gives it.
            writer.Write(value.isFixed);
        }

        public global::Systems.Persistence.MessagePacks.StreamViewerGroupMessagePack Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }
            
            options.Security.DepthStep(ref reader);
            IFormatterResolver formatterResolver = options.Resolver;
            int rangeNum = reader.ReadArrayHeader();
            global::Systems.Persistence.MessagePacks.StreamViewerGroupMessagePack result = new global::Systems.Persistence.MessagePacks.StreamViewerGroupMessagePack();
            for (int i = 0; i < rangeNum; i++)
            {
                switch (i)
                {
                    case 0:
                        // Throws if the stored integer is outside the int range.
                        result.FileID = reader.ReadInt32();
                        continue;
                    case 1:
                        // The nested array formatter reads its own header and then one
                        // StreamViewerMessagePack per element, or returns null for nil.
                        result.StreamViewerMessagePacks = formatterResolver.GetFormatterWithVerify<global::Systems.Persistence.MessagePacks.StreamViewerMessagePack[]>().Deserialize(ref reader, options);
                        continue;
                    case 2:
                        result.isFixed = reader.ReadBoolean();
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
