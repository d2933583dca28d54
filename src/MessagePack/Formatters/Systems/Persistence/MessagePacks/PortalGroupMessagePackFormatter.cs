/*
 * Converts a PortalGroupMessagePack to and from a two-element MessagePack array, with FileID at
 * index 0 and the PortalMessagePack array at index 1. A null group is written as nil. The array
 * goes through the formatter that options.Resolver supplies for PortalMessagePack[]. Write order
 * and case indices must stay aligned, since nothing but position tells the fields apart.
 */
using System.Buffers;
using MessagePack;

namespace MessagePack.Formatters.Systems.Persistence.MessagePacks
{
    public sealed class PortalGroupMessagePackFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Systems.Persistence.MessagePacks.PortalGroupMessagePack>
    {

        public void Serialize(ref MessagePackWriter writer, global::Systems.Persistence.MessagePacks.PortalGroupMessagePack value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }
            global::MessagePack.IFormatterResolver resolver = options.Resolver;
            // Two must equal the number of values written after the header; it encodes as 0x92.
            writer.WriteArrayHeader(2);
            // FileID is written as an int in the shortest MessagePack integer form and read back
            // with ReadInt32, which throws if the value is out of the int range.
            writer.Write(value.FileID);
            global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<global::Systems.Persistence.MessagePacks.PortalMessagePack[]>(resolver).Serialize(ref writer, value.PortalMessagePacks, options);
        }

        public global::Systems.Persistence.MessagePacks.PortalGroupMessagePack Deserialize(ref MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }
            // Counts this object toward the depth limit in options.Security. reader.Depth is
            // lowered again before returning.
            options.Security.DepthStep(ref reader);
            global::MessagePack.IFormatterResolver resolver = options.Resolver;
            int num = reader.ReadArrayHeader();
            global::Systems.Persistence.MessagePacks.PortalGroupMessagePack portalGroupMessagePack = new global::Systems.Persistence.MessagePacks.PortalGroupMessagePack();
            // The header from the data bounds the loop. A header of 1 leaves PortalMessagePacks at
            // its constructor value, and elements past index 1 are skipped.
            for (int i = 0; i < num; i++)
            {
                switch (i)
                {
                    case 0:
                        portalGroupMessagePack.FileID = reader.ReadInt32();
                        break;
                    case 1:
                        portalGroupMessagePack.PortalMessagePacks = global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<global::Systems.Persistence.MessagePacks.PortalMessagePack[]>(resolver).Deserialize(ref reader, options);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }
            reader.Depth--;
            return portalGroupMessagePack;
        }
    }
}
