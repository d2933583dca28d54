/*
 * Converts a LabelMessagePack to and from a two-element MessagePack array, with text at index 0
 * and the position Vector3 at index 1. A null label is written as nil. Both values go through
 * formatters from options.Resolver, so that resolver must provide formatters for string and
 * Vector3. Deserialize reads only as many elements as the incoming header declares and skips any
 * past index 1.
 */
using System.Buffers;
using MessagePack;
using UnityEngine;

namespace MessagePack.Formatters.Systems.Persistence.MessagePacks
{
    public sealed class LabelMessagePackFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Systems.Persistence.MessagePacks.LabelMessagePack>
    {

        public void Serialize(ref MessagePackWriter writer, global::Systems.Persistence.MessagePacks.LabelMessagePack value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }
            global::MessagePack.IFormatterResolver resolver = options.Resolver;
            // The count of two must stay equal to the number of values written after the header,
            // or the data that follows this label would be misread.
            writer.WriteArrayHeader(2);
            global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<string>(resolver).Serialize(ref writer, value.text, options);
            global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<Vector3>(resolver).Serialize(ref writer, value.position, options);
        }

        public global::Systems.Persistence.MessagePacks.LabelMessagePack Deserialize(ref MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }
            // Counts this object against the depth limit in options.Security. reader.Depth is
            // lowered again before returning.
            options.Security.DepthStep(ref reader);
            global::MessagePack.IFormatterResolver resolver = options.Resolver;
            // With a header of 1, only text is read, and position keeps its constructor value.
            int num = reader.ReadArrayHeader();
            global::Systems.Persistence.MessagePacks.LabelMessagePack labelMessagePack = new global::Systems.Persistence.MessagePacks.LabelMessagePack();
            for (int i = 0; i < num; i++)
            {
                switch (i)
                {
                    case 0:
                        labelMessagePack.text = global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<string>(resolver).Deserialize(ref reader, options);
                        break;
                    case 1:
                        labelMessagePack.position = global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<Vector3>(resolver).Deserialize(ref reader, options);
                        break;
                    default:
                        // Extra elements are consumed here, so the reader still ends exactly after
                        // this array.
                        reader.Skip();
                        break;
                }
            }
            reader.Depth--;
            return labelMessagePack;
        }
    }
}
