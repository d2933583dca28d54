/*
 * Converts a ColorableGroupMessagePack to and from a two-element MessagePack array, with FileID at
 * index 0 and the ColorableMessagePack array at index 1. A null group is written as nil. Serialize
 * and Deserialize share this position-based layout, so the order of the writes and the case
 * indices must change together. The element array is handed to whichever formatter
 * options.Resolver supplies for ColorableMessagePack[].
 */
using System.Buffers;
using MessagePack;

namespace MessagePack.Formatters.Systems.Persistence.MessagePacks
{
    public sealed class ColorableGroupMessagePackFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Systems.Persistence.MessagePacks.ColorableGroupMessagePack>
    {

        public void Serialize(ref MessagePackWriter writer, global::Systems.Persistence.MessagePacks.ColorableGroupMessagePack value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }
            global::MessagePack.IFormatterResolver resolver = options.Resolver;
            // The header count must equal the number of values written after it. A count of 2
            // encodes as the single byte 0x92.
            writer.WriteArrayHeader(2);
            writer.Write(value.FileID);
            global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<global::Systems.Persistence.MessagePacks.ColorableMessagePack[]>(resolver).Serialize(ref writer, value.ColorableMessagePacks, options);
        }

        public global::Systems.Persistence.MessagePacks.ColorableGroupMessagePack Deserialize(ref MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }
            // DepthStep raises the reader's nesting depth and throws once it passes the limit set
            // in options.Security. The Depth decrement before returning undoes it.
            options.Security.DepthStep(ref reader);
            global::MessagePack.IFormatterResolver resolver = options.Resolver;
            int num = reader.ReadArrayHeader();
            global::Systems.Persistence.MessagePacks.ColorableGroupMessagePack paintableGroupMessagePack = new global::Systems.Persistence.MessagePacks.ColorableGroupMessagePack();
            // The loop runs to the count found in the data rather than to 2. With a header of 1,
            // ColorableMessagePacks keeps its constructor value; with a header of 3, the third
            // element falls to the default case and is skipped.
            for (int i = 0; i < num; i++)
            {
                switch (i)
                {
                    case 0:
                        paintableGroupMessagePack.FileID = reader.ReadInt32();
                        break;
                    case 1:
                        paintableGroupMessagePack.ColorableMessagePacks = global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<global::Systems.Persistence.MessagePacks.ColorableMessagePack[]>(resolver).Deserialize(ref reader, options);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }
            reader.Depth--;
            return paintableGroupMessagePack;
        }
    }
}
