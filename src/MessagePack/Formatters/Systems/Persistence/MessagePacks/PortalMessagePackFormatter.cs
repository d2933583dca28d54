/*
 * Converts a PortalMessagePack to and from a three-element MessagePack array, with a null object
 * written as nil. Url at index 0 and SceneName at index 1 are strings sent through the resolver's
 * string formatter. BoxRoomPrefabID at index 2 is a plain integer. Serialize and Deserialize use
 * this same index order, so moving one write means moving its case too.
 */
using System.Buffers;
using MessagePack;

namespace MessagePack.Formatters.Systems.Persistence.MessagePacks
{
    public sealed class PortalMessagePackFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Systems.Persistence.MessagePacks.PortalMessagePack>
    {

        public void Serialize(ref MessagePackWriter writer, global::Systems.Persistence.MessagePacks.PortalMessagePack value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }
            global::MessagePack.IFormatterResolver resolver = options.Resolver;
            // Three matches the three values written below; it encodes as the single byte 0x93.
            writer.WriteArrayHeader(3);
            global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<string>(resolver).Serialize(ref writer, value.Url, options);
            global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<string>(resolver).Serialize(ref writer, value.SceneName, options);
            // The prefab ID is written directly with writer.Write. On read, ReadInt32 throws if
            // the stored integer is outside the int range.
            writer.Write(value.BoxRoomPrefabID);
        }

        public global::Systems.Persistence.MessagePacks.PortalMessagePack Deserialize(ref MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }
            // DepthStep raises the reader's depth and throws once the security limit is passed.
            // The decrement after the loop restores it.
            options.Security.DepthStep(ref reader);
            global::MessagePack.IFormatterResolver resolver = options.Resolver;
            // With a header of 2, BoxRoomPrefabID is never read and keeps its constructor value.
            // Elements past index 2 fall to the default case and are skipped.
            int num = reader.ReadArrayHeader();
            global::Systems.Persistence.MessagePacks.PortalMessagePack portalMessagePack = new global::Systems.Persistence.MessagePacks.PortalMessagePack();
            for (int i = 0; i < num; i++)
            {
                switch (i)
                {
                    case 0:
                        portalMessagePack.Url = global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<string>(resolver).Deserialize(ref reader, options);
                        break;
                    case 1:
                        portalMessagePack.SceneName = global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<string>(resolver).Deserialize(ref reader, options);
                        break;
                    case 2:
                        portalMessagePack.BoxRoomPrefabID = reader.ReadInt32();
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }
            // Restores the depth raised by DepthStep before the object is handed back.
            reader.Depth--;
            return portalMessagePack;
        }
    }
}
