/*
 * Converts BoothVideoableMessagePack to and from a one-element MessagePack array holding its
 * VideoURLInfo string. The string is written and read through the string formatter from
 * options.Resolver. A null pack becomes nil, and nil reads back as null.
 */
using System.Buffers;
using MessagePack;
using MessagePack.Internal;
using System.Runtime.CompilerServices;
using UnityEngine;
using Systems.Persistence.MessagePacks;

namespace MessagePack.Formatters.Systems.Persistence.MessagePacks
{
    public sealed class BoothVideoableMessagePackFormatter : IMessagePackFormatter<
        global::Systems.Persistence.MessagePacks.BoothVideoableMessagePack>
    {
        public void Serialize(ref MessagePack.MessagePackWriter writer,
            global::Systems.Persistence.MessagePacks.BoothVideoableMessagePack value,
            MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }


            var formatterResolver = options.Resolver;
            writer.WriteArrayHeader(1);
            global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<string>(formatterResolver)
                .Serialize(ref writer, value.VideoURLInfo, options);
        }

        public global::Systems.Persistence.MessagePacks.BoothVideoableMessagePack Deserialize(
            ref MessagePack.MessagePackReader reader, MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            // Raises the nesting depth for this level and throws past the limit; the Depth-- just
            // before the return undoes it.
            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var __VideoURLInfo__ = default(string);

            // Reads by position: index 0 is the URL string and later elements are skipped. An
            // empty array leaves VideoURLInfo null.
            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        __VideoURLInfo__ = global::MessagePack.FormatterResolverExtensions
                            .GetFormatterWithVerify<string>(formatterResolver).Deserialize(ref reader, options);
                        continue;
                    default:
                        reader.Skip();
                        continue;
                }
            }

            var __result = new global::Systems.Persistence.MessagePacks.BoothVideoableMessagePack();
            __result.VideoURLInfo = __VideoURLInfo__;
            reader.Depth--;
            return __result;
        }
    }
}
