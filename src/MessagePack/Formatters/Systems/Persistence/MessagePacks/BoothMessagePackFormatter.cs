/*
 * Converts BoothMessagePack to and from a three-element MessagePack array: the int FileId, the
 * BoothItemMessagePack array, then the ExhibitorID string. The item array and the string go
 * through formatters from options.Resolver. The item array's formatter hands each element to the
 * item formatter, which in turn passes its parts on to the sub-pack formatters. A null pack
 * becomes nil, and nil reads back as null.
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
    public sealed class BoothMessagePackFormatter : IMessagePackFormatter<
        global::Systems.Persistence.MessagePacks.BoothMessagePack>
    {
        public void Serialize(ref MessagePack.MessagePackWriter writer,
            global::Systems.Persistence.MessagePacks.BoothMessagePack value,
            MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }


            var formatterResolver = options.Resolver;
            // The count must match the three values written after it. ExhibitorID comes last, so a
            // two-element array read back leaves it null.
            writer.WriteArrayHeader(3);
            writer.Write(value.FileId);
            global::MessagePack.FormatterResolverExtensions
                .GetFormatterWithVerify<global::Systems.Persistence.MessagePacks.BoothItemMessagePack[]>(
                    formatterResolver).Serialize(ref writer, value.BoothItemMessagePacks, options);
            global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<string>(formatterResolver)
                .Serialize(ref writer, value.ExhibitorID, options);
        }

        public global::Systems.Persistence.MessagePacks.BoothMessagePack Deserialize(
            ref MessagePack.MessagePackReader reader, MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }


            // Raises the nesting depth for this level and throws past the configured maximum;
            // Depth-- restores it before the return.
            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var __FileId__ = default(System.Int32);
            var __BoothItemMessagePacks__ = default(global::Systems.Persistence.MessagePacks.BoothItemMessagePack[]);
            var __ExhibitorID__ = default(string);

            // Extra elements are skipped by index. FileId stays 0 and both references stay null
            // when the array is empty.
            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        __FileId__ = reader.ReadInt32();
                        continue;
                    case 1:
                        __BoothItemMessagePacks__ = global::MessagePack.FormatterResolverExtensions
                            .GetFormatterWithVerify<
                                global::Systems.Persistence.MessagePacks.BoothItemMessagePack[]>(formatterResolver)
                            .Deserialize(ref reader, options);
                        continue;
                    case 2:
                        __ExhibitorID__ = global::MessagePack.FormatterResolverExtensions
                            .GetFormatterWithVerify<string>(formatterResolver).Deserialize(ref reader, options);
                        continue;
                    default:
                        reader.Skip();
                        continue;
                }
            }

            var __result = new global::Systems.Persistence.MessagePacks.BoothMessagePack();
            __result.FileId = __FileId__;
            __result.BoothItemMessagePacks = __BoothItemMessagePacks__;
            __result.ExhibitorID = __ExhibitorID__;
            reader.Depth--;
            return __result;
        }
    }
}
