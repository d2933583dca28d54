/*
 * Converts a LineMessagePack to and from a two-element MessagePack array of Vector3 values, with
 * start at index 0 and end at index 1. A null object is written as nil. Both elements share a
 * type, so swapping the two writes or the two cases would still read without error but would
 * reverse every line. The order must therefore match in both methods.
 */
using System.Buffers;
using MessagePack;
using UnityEngine;

namespace MessagePack.Formatters.Systems.Persistence.MessagePacks
{
    public sealed class LineMessagePackFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Systems.Persistence.MessagePacks.LineMessagePack>
    {

        public void Serialize(ref MessagePackWriter writer, global::Systems.Persistence.MessagePacks.LineMessagePack value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }
            global::MessagePack.IFormatterResolver resolver = options.Resolver;
            writer.WriteArrayHeader(2);
            // The Vector3 formatter comes from options.Resolver, and GetFormatterWithVerify throws
            // if none is registered there.
            global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<Vector3>(resolver).Serialize(ref writer, value.start, options);
            global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<Vector3>(resolver).Serialize(ref writer, value.end, options);
        }

        public global::Systems.Persistence.MessagePacks.LineMessagePack Deserialize(ref MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }
            // Raises the reader's depth and checks it against the security limit. The decrement
            // after the loop undoes this step.
            options.Security.DepthStep(ref reader);
            global::MessagePack.IFormatterResolver resolver = options.Resolver;
            int num = reader.ReadArrayHeader();
            global::Systems.Persistence.MessagePacks.LineMessagePack lineMessagePack = new global::Systems.Persistence.MessagePacks.LineMessagePack();
            // With a header of 0, neither endpoint is set. With 3 elements, the third is skipped
            // by the default case.
            for (int i = 0; i < num; i++)
            {
                switch (i)
                {
                    case 0:
                        lineMessagePack.start = global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<Vector3>(resolver).Deserialize(ref reader, options);
                        break;
                    case 1:
                        lineMessagePack.end = global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<Vector3>(resolver).Deserialize(ref reader, options);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }
            reader.Depth--;
            return lineMessagePack;
        }
    }
}
