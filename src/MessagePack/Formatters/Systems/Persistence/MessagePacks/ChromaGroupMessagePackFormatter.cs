/*
 * Converts ChromaGroupMessagePack to and from a two-element MessagePack array: an int FileID, then
 * the ChromaMessagePack array. The array goes to whatever formatter options.Resolver supplies for
 * that array type, and from there to each element's formatter. A null group becomes nil, and nil
 * reads back as null.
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
    public sealed class ChromaGroupMessagePackFormatter : IMessagePackFormatter<global::Systems.Persistence.MessagePacks.ChromaGroupMessagePack>
    {
        public void Serialize(ref MessagePack.MessagePackWriter writer, global::Systems.Persistence.MessagePacks.ChromaGroupMessagePack value, MessagePack.MessagePackSerializerOptions options)
        {
            if(value == null)
            {
                writer.WriteNil();
                return;
            }
            

            var formatterResolver = options.Resolver;
            // Two matches the FileID write and the array write below, and Deserialize depends on
            // the same order.
            writer.WriteArrayHeader(2);
            writer.Write(value.FileID);
            global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<global::Systems.Persistence.MessagePacks.ChromaMessagePack[]>(formatterResolver).Serialize(ref writer, value.ChromaMessagePacks, options);
            
        }

        public global::Systems.Persistence.MessagePacks.ChromaGroupMessagePack Deserialize(ref MessagePack.MessagePackReader reader, MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }



            // Raises the nesting depth; each ChromaMessagePack read below steps it again. This
            // level's step is undone by Depth-- before the return.
            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var __FileID__ = default(System.Int32);
            var __ChromaMessagePacks__ = default(global::Systems.Persistence.MessagePacks.ChromaMessagePack[]);

            // Unknown indices are skipped. If only FileID is present, ChromaMessagePacks stays
            // null rather than becoming an empty array.
            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        __FileID__ = reader.ReadInt32();
                        continue;
                    case 1:
                        __ChromaMessagePacks__ = global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<global::Systems.Persistence.MessagePacks.ChromaMessagePack[]>(formatterResolver).Deserialize(ref reader, options);
                        continue;

                    default:
                        reader.Skip();
                        continue;
                }
            }

            var __result = new global::Systems.Persistence.MessagePacks.ChromaGroupMessagePack();
            __result.FileID = __FileID__;
            __result.ChromaMessagePacks = __ChromaMessagePacks__;
            reader.Depth--;
            return __result;
        }
        
    }
    
}
