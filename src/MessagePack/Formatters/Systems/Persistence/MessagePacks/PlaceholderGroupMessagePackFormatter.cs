/*
 * Converts a PlaceholderGroupMessagePack to and from a two-element MessagePack array, with FileID
 * at index 0 and the PlaceholderMessagePack array at index 1. A null group is written as nil. The
 * array is passed to whichever formatter options.Resolver supplies for PlaceholderMessagePack[].
 * Serialize and Deserialize must keep the same index order, since position is the only key.
 */
using System.Buffers;
using MessagePack;

namespace MessagePack.Formatters.Systems.Persistence.MessagePacks
{
    public sealed class PlaceholderGroupMessagePackFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Systems.Persistence.MessagePacks.PlaceholderGroupMessagePack>
    {

        public void Serialize(ref MessagePackWriter writer, global::Systems.Persistence.MessagePacks.PlaceholderGroupMessagePack value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }
            global::MessagePack.IFormatterResolver resolver = options.Resolver;
            // The header of 2 must match the two values written below; it encodes as 0x92.
            writer.WriteArrayHeader(2);
            // FileID is written as a plain int in MessagePack's shortest integer form. ReadInt32
            // reads it back and throws if the stored value exceeds the int range.
            writer.Write(value.FileID);
            global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<global::Systems.Persistence.MessagePacks.PlaceholderMessagePack[]>(resolver).Serialize(ref writer, value.PlaceholderMessagePacks, options);
        }

        public global::Systems.Persistence.MessagePacks.PlaceholderGroupMessagePack Deserialize(ref MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }
            // DepthStep raises the reader's depth and throws past the configured limit.
            // reader.Depth is lowered again after the loop.
            options.Security.DepthStep(ref reader);
            global::MessagePack.IFormatterResolver resolver = options.Resolver;
            int num = reader.ReadArrayHeader();
            global::Systems.Persistence.MessagePacks.PlaceholderGroupMessagePack placeholderGroupMessagePack = new global::Systems.Persistence.MessagePacks.PlaceholderGroupMessagePack();
            // Elements past index 1 are skipped. A header of 1 leaves PlaceholderMessagePacks at
            // its constructor value.
            for (int i = 0; i < num; i++)
            {
                switch (i)
                {
                    case 0:
                        placeholderGroupMessagePack.FileID = reader.ReadInt32();
                        break;
                    case 1:
                        placeholderGroupMessagePack.PlaceholderMessagePacks = global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<global::Systems.Persistence.MessagePacks.PlaceholderMessagePack[]>(resolver).Deserialize(ref reader, options);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }
            reader.Depth--;
            return placeholderGroupMessagePack;
        }
    }
}
