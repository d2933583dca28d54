/*
 * Converts a MoveSliderWallMessagePack to and from a four-element MessagePack array, with a null
 * object written as nil. Enabled sits at index 0, Position at 1, Rotation at 2 and LocalScale at
 * 3. This order differs from ItemMessagePack's layout, where LocalScale comes before Rotation, so
 * index assumptions cannot be carried between the two. Position and LocalScale both use the
 * Vector3 formatter, so swapping them would not fail on read but would put each value in the wrong
 * field.
 */
using System.Buffers;
using MessagePack;
using UnityEngine;

namespace MessagePack.Formatters.Systems.Persistence.MessagePacks
{
    public sealed class MoveSliderWallMessagePackFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Systems.Persistence.MessagePacks.MoveSliderWallMessagePack>
    {

        public void Serialize(ref MessagePackWriter writer, global::Systems.Persistence.MessagePacks.MoveSliderWallMessagePack value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }
            global::MessagePack.IFormatterResolver resolver = options.Resolver;
            // Four equals the number of values written below; it encodes as the single byte 0x94.
            writer.WriteArrayHeader(4);
            // Enabled goes first as a raw MessagePack boolean, so ReadBoolean at case 0 throws if
            // the data starts with any other type.
            writer.Write(value.Enabled);
            global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<Vector3>(resolver).Serialize(ref writer, value.Position, options);
            global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<Quaternion>(resolver).Serialize(ref writer, value.Rotation, options);
            global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<Vector3>(resolver).Serialize(ref writer, value.LocalScale, options);
        }

        public global::Systems.Persistence.MessagePacks.MoveSliderWallMessagePack Deserialize(ref MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }
            // Counts this object toward the nesting limit in options.Security; the decrement
            // before returning restores the depth.
            options.Security.DepthStep(ref reader);
            global::MessagePack.IFormatterResolver resolver = options.Resolver;
            // A shorter header leaves later fields unset. With 2 elements, only Enabled and
            // Position are read.
            int num = reader.ReadArrayHeader();
            global::Systems.Persistence.MessagePacks.MoveSliderWallMessagePack moveSliderWallMessagePack = new global::Systems.Persistence.MessagePacks.MoveSliderWallMessagePack();
            for (int i = 0; i < num; i++)
            {
                switch (i)
                {
                    case 0:
                        moveSliderWallMessagePack.Enabled = reader.ReadBoolean();
                        break;
                    case 1:
                        moveSliderWallMessagePack.Position = global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<Vector3>(resolver).Deserialize(ref reader, options);
                        break;
                    case 2:
                        moveSliderWallMessagePack.Rotation = global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<Quaternion>(resolver).Deserialize(ref reader, options);
                        break;
                    case 3:
                        moveSliderWallMessagePack.LocalScale = global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<Vector3>(resolver).Deserialize(ref reader, options);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }
            reader.Depth--;
            return moveSliderWallMessagePack;
        }
    }
}
