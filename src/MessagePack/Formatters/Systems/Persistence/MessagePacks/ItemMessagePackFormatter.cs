/*
 * Converts an ItemMessagePack to and from an eight-element MessagePack array, writing nil for a
 * null object. Indices 0 to 2 hold the integers PrefabID, FileID and ParentFileID. Indices 3 to 5
 * hold the Position and LocalScale vectors and the Rotation quaternion, handled by the resolver's
 * Unity formatters. Index 6 holds the Enabled flag and index 7 holds IndexInParent. Serialize and
 * Deserialize must keep this order identical, since nothing but position identifies a field.
 */
using System.Buffers;
using MessagePack;
using UnityEngine;

namespace MessagePack.Formatters.Systems.Persistence.MessagePacks
{
    public sealed class ItemMessagePackFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Systems.Persistence.MessagePacks.ItemMessagePack>
    {

        public void Serialize(ref MessagePackWriter writer, global::Systems.Persistence.MessagePacks.ItemMessagePack value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            global::MessagePack.IFormatterResolver resolver = options.Resolver;
            // Eight matches the eight values written below; the header encodes as the single byte
            // 0x98.
            writer.WriteArrayHeader(8);
            // Integers use MessagePack's compact forms, so an ID of 5 takes one byte while larger
            // values take more. ReadInt32 on the read side accepts any of these forms.
            writer.Write(value.PrefabID);
            writer.Write(value.FileID);
            writer.Write(value.ParentFileID);
            global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<Vector3>(resolver).Serialize(ref writer, value.Position, options);
            global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<Vector3>(resolver).Serialize(ref writer, value.LocalScale, options);
            global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<Quaternion>(resolver).Serialize(ref writer, value.Rotation, options);
            // Booleans take one byte each, 0xc3 for true and 0xc2 for false. ReadBoolean throws if
            // index 6 holds any other type.
            writer.Write(value.Enabled);
            writer.Write(value.IndexInParent);
        }

        public global::Systems.Persistence.MessagePacks.ItemMessagePack Deserialize(ref MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            global::MessagePack.IFormatterResolver resolver = options.Resolver;
            // A count below 8 leaves the trailing fields at their constructor values. For example,
            // a count of 6 never sets Enabled or IndexInParent.
            int num = reader.ReadArrayHeader();
            global::Systems.Persistence.MessagePacks.ItemMessagePack itemMessagePack = new global::Systems.Persistence.MessagePacks.ItemMessagePack();
            for (int i = 0; i < num; i++)
            {
                switch (i)
                {
                    case 0:
                        // ReadInt32 throws if the stored integer does not fit in an int, so all
                        // three IDs are bounded by the int range.
                        itemMessagePack.PrefabID = reader.ReadInt32();
                        break;
                    case 1:
                        itemMessagePack.FileID = reader.ReadInt32();
                        break;
                    case 2:
                        itemMessagePack.ParentFileID = reader.ReadInt32();
                        break;
                    case 3:
                        itemMessagePack.Position = global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<Vector3>(resolver).Deserialize(ref reader, options);
                        break;
                    case 4:
                        itemMessagePack.LocalScale = global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<Vector3>(resolver).Deserialize(ref reader, options);
                        break;
                    case 5:
                        itemMessagePack.Rotation = global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<Quaternion>(resolver).Deserialize(ref reader, options);
                        break;
                    case 6:
                        itemMessagePack.Enabled = reader.ReadBoolean();
                        break;
                    case 7:
                        itemMessagePack.IndexInParent = reader.ReadInt32();
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }
            reader.Depth--;
            return itemMessagePack;
        }
    }
}
