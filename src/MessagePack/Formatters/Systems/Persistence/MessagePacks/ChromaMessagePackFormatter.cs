/*
 * Converts ChromaMessagePack to and from a five-element MessagePack array: Tiling and Offset as
 * Vector2, then Color, then the Threshold and Smoothing floats. The Unity struct elements go
 * through formatters from options.Resolver, which must have one registered for Vector2 and Color
 * or GetFormatterWithVerify throws. The two floats are written directly. A null pack becomes nil,
 * and nil reads back as null.
 */
using System;
using System.Buffers;
using MessagePack;
using MessagePack.Internal;
using System.Runtime.CompilerServices;
using UnityEngine;
using Systems.Persistence.MessagePacks;

namespace MessagePack.Formatters.Systems.Persistence.MessagePacks
{
    public sealed class ChromaMessagePackFormatter : IMessagePackFormatter<global::Systems.Persistence.MessagePacks.ChromaMessagePack>
    {
        public void Serialize(ref MessagePack.MessagePackWriter writer, global::Systems.Persistence.MessagePacks.ChromaMessagePack value, MessagePack.MessagePackSerializerOptions options)
        {
            if(value == null)
            {
                writer.WriteNil();
                return;
            }
            

            var formatterResolver = options.Resolver;
            // The element order is the stored layout. Deserialize reads index 3 as Threshold and
            // index 4 as Smoothing purely by position, so swapping two writes swaps those values
            // on reading.
            writer.WriteArrayHeader(5);
            global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<global::UnityEngine.Vector2>(formatterResolver).Serialize(ref writer, value.Tiling, options);
            global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<global::UnityEngine.Vector2>(formatterResolver).Serialize(ref writer, value.Offset, options);
            global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<global::UnityEngine.Color>(formatterResolver).Serialize(ref writer, value.Color, options);
            writer.Write(value.Threshold);
            writer.Write(value.Smoothing);
            
        }

        public global::Systems.Persistence.MessagePacks.ChromaMessagePack Deserialize(ref MessagePack.MessagePackReader reader, MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }



            // Raises the nesting depth and throws past the configured maximum; Depth-- before the
            // return restores it.
            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var __Tiling__ = default(UnityEngine.Vector2);
            var __Offset__ = default(UnityEngine.Vector2);
            var __Color__ = default(UnityEngine.Color);
            var __Threshold__ = default(System.Single);
            var __Smoothing__ = default(System.Single);

            // Indices past 4 are skipped, and a shorter array leaves the rest at their defaults.
            // For example, a two-element array leaves Threshold and Smoothing at 0 and Color all
            // zeros, alpha included.
            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        __Tiling__ = global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<global::UnityEngine.Vector2>(formatterResolver).Deserialize(ref reader, options);
                        continue;
                    case 1:
                        __Offset__ = global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<global::UnityEngine.Vector2>(formatterResolver).Deserialize(ref reader, options);
                        continue;
                    case 2:
                        __Color__ = global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<global::UnityEngine.Color>(formatterResolver).Deserialize(ref reader, options);
                        continue;
                    case 3:
                        __Threshold__ = reader.ReadSingle();
                        continue;
                    case 4:
                        __Smoothing__ = reader.ReadSingle();
                        continue;

                    default:
                        reader.Skip();
                        continue;
                }
            }

            var __result = new global::Systems.Persistence.MessagePacks.ChromaMessagePack();
            __result.Tiling = __Tiling__;
            __result.Offset = __Offset__;
            __result.Color = __Color__;
            __result.Threshold = __Threshold__;
            __result.Smoothing = __Smoothing__;
            reader.Depth--;
            return __result;
        }
        
    }
    
}
