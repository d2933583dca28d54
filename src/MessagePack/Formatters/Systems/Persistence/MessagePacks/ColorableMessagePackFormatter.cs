/*
 * Converts a ColorableMessagePack to and from a one-element MessagePack array whose only element
 * is its Color, encoded by the resolver's Color formatter. A null object round-trips as nil.
 * Serialize and Deserialize both use index 0 for Color, and any further elements in incoming data
 * are skipped.
 */
using System.Buffers;
using MessagePack;
using UnityEngine;

namespace MessagePack.Formatters.Systems.Persistence.MessagePacks
{
    public sealed class ColorableMessagePackFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Systems.Persistence.MessagePacks.ColorableMessagePack>
    {

        public void Serialize(ref MessagePackWriter writer, global::Systems.Persistence.MessagePacks.ColorableMessagePack value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }
            global::MessagePack.IFormatterResolver resolver = options.Resolver;
            writer.WriteArrayHeader(1);
            // GetFormatterWithVerify throws when options.Resolver has no formatter for Color, so
            // the resolver in use must cover this Unity type.
            global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<Color>(resolver).Serialize(ref writer, value.Color, options);
        }

        public global::Systems.Persistence.MessagePacks.ColorableMessagePack Deserialize(ref MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }
            // Counts this object toward the depth limit in options.Security; the decrement before
            // returning restores the reader's depth.
            options.Security.DepthStep(ref reader);
            global::MessagePack.IFormatterResolver resolver = options.Resolver;
            int num = reader.ReadArrayHeader();
            global::Systems.Persistence.MessagePacks.ColorableMessagePack paintableMessagePack = new global::Systems.Persistence.MessagePacks.ColorableMessagePack();
            // An empty array with header 0 never enters the loop, and the returned object's Color
            // keeps its constructor value.
            for (int i = 0; i < num; i++)
            {
                switch (i)
                {
                    case 0:
                        paintableMessagePack.Color = global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<Color>(resolver).Deserialize(ref reader, options);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            reader.Depth--;
            return paintableMessagePack;
        }
    }
}
