/*
 * Converts BoothItemMessagePack to and from a three-element MessagePack array holding its
 * colorable, videoable and texturable sub-packs, in that order. Each sub-pack goes to the
 * formatter options.Resolver returns for its type. The formatters for those types in this folder
 * write a null pack as nil and read nil back as null, so an item can carry any mix of the three.
 * Positions are the layout: index 0 is always read as the colorable pack, so changing the write
 * order breaks the reading of stored data.
 */
using System.Buffers;
using MessagePack;
using MessagePack.Internal;
using System.Runtime.CompilerServices;
using UnityEngine;
using Systems.Persistence.MessagePacks;

namespace MessagePack.Formatters.Systems.Persistence.MessagePacks
{
    public sealed class BoothItemMessagePackFormatter : IMessagePackFormatter<global::Systems.Persistence.MessagePacks.BoothItemMessagePack>
    {
        public void Serialize(ref MessagePack.MessagePackWriter writer, global::Systems.Persistence.MessagePacks.BoothItemMessagePack value, MessagePack.MessagePackSerializerOptions options)
        {
            if(value == null)
            {
                writer.WriteNil();
                return;
            }
            

            var formatterResolver = options.Resolver;
            // Three must match the three Serialize calls below.
            writer.WriteArrayHeader(3);
            global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<global::Systems.Persistence.MessagePacks.BoothColorableMessagePack>(formatterResolver).Serialize(ref writer, value.BoothColorableMessagePack, options);
            global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<global::Systems.Persistence.MessagePacks.BoothVideoableMessagePack>(formatterResolver).Serialize(ref writer, value.BoothVideoableMessagePack, options);
            global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<global::Systems.Persistence.MessagePacks.BoothTextureableMessagePack>(formatterResolver).Serialize(ref writer, value.BoothTextureableMessagePack, options);
            
        }

        public global::Systems.Persistence.MessagePacks.BoothItemMessagePack Deserialize(ref MessagePack.MessagePackReader reader, MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }



            // Raises the nesting depth and throws past the maximum; each sub-pack formatter steps
            // it again for its own level. Depth-- before the return undoes this level's step.
            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var __BoothColorableMessagePack__ = default(global::Systems.Persistence.MessagePacks.BoothColorableMessagePack);
            var __BoothVideoableMessagePack__ = default(global::Systems.Persistence.MessagePacks.BoothVideoableMessagePack);
            var __BoothTextureableMessagePack__ = default(global::Systems.Persistence.MessagePacks.BoothTextureableMessagePack);

            // Indices past 2 are skipped. A shorter array leaves the later sub-packs null, so a
            // one-element array yields only the colorable pack.
            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        __BoothColorableMessagePack__ = global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<global::Systems.Persistence.MessagePacks.BoothColorableMessagePack>(formatterResolver).Deserialize(ref reader, options);
                        continue;
                    case 1:
                        __BoothVideoableMessagePack__ = global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<global::Systems.Persistence.MessagePacks.BoothVideoableMessagePack>(formatterResolver).Deserialize(ref reader, options);
                        continue;
                    case 2:
                        __BoothTextureableMessagePack__ = global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<global::Systems.Persistence.MessagePacks.BoothTextureableMessagePack>(formatterResolver).Deserialize(ref reader, options);
                        continue;

                    default:
                        reader.Skip();
                        continue;
                }
            }

            var __result = new global::Systems.Persistence.MessagePacks.BoothItemMessagePack();
            __result.BoothColorableMessagePack = __BoothColorableMessagePack__;
            __result.BoothVideoableMessagePack = __BoothVideoableMessagePack__;
            __result.BoothTextureableMessagePack = __BoothTextureableMessagePack__;
            reader.Depth--;
            return __result;
        }
        
    }
    
}
