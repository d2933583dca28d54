/*
 * Converts BoothGroupMessagePack to and from a two-element MessagePack array: an int FileID, then
 * the BoothMessagePack array. The array is handed to whatever formatter options.Resolver supplies
 * for BoothMessagePack[], which handles each booth in turn, so one call here serializes the whole
 * booth tree below the group. A null group becomes nil, and nil reads back as null.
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
    public sealed class BoothGroupMessagePackFormatter : IMessagePackFormatter<global::Systems.Persistence.MessagePacks.BoothGroupMessagePack>
    {
        public void Serialize(ref MessagePack.MessagePackWriter writer, global::Systems.Persistence.MessagePacks.BoothGroupMessagePack value, MessagePack.MessagePackSerializerOptions options)
        {
            if(value == null)
            {
                writer.WriteNil();
                return;
            }
            

            var formatterResolver = options.Resolver;
            // Two matches the FileID write and the array write below, and Deserialize expects the
            // same order.
            writer.WriteArrayHeader(2);
            writer.Write(value.FileID);
            global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<global::Systems.Persistence.MessagePacks.BoothMessagePack[]>(formatterResolver).Serialize(ref writer, value.BoothMessagePacks, options);
            
        }

        public global::Systems.Persistence.MessagePacks.BoothGroupMessagePack Deserialize(ref MessagePack.MessagePackReader reader, MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }



            // Each nested Deserialize takes its own DepthStep, so depth grows by one per level of
            // the booth tree. Deeply nested input throws once it passes the configured maximum.
            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var __FileID__ = default(System.Int32);
            var __BoothMessagePacks__ = default(global::Systems.Persistence.MessagePacks.BoothMessagePack[]);

            // Elements are read by index and extras are skipped. A missing element 1 leaves
            // BoothMessagePacks null rather than an empty array.
            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        __FileID__ = reader.ReadInt32();
                        continue;
                    case 1:
                        __BoothMessagePacks__ = global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<global::Systems.Persistence.MessagePacks.BoothMessagePack[]>(formatterResolver).Deserialize(ref reader, options);
                        continue;

                    default:
                        reader.Skip();
                        continue;
                }
            }

            var __result = new global::Systems.Persistence.MessagePacks.BoothGroupMessagePack();
            __result.FileID = __FileID__;
            __result.BoothMessagePacks = __BoothMessagePacks__;
            reader.Depth--;
            return __result;
        }
        
    }
    
}
