/*
 * Converts BoothTextureableMessagePack to and from a one-element MessagePack array holding
 * TextureBytesInfo as binary data. Unlike the sibling formatters, it writes and reads the bytes
 * directly on the writer and reader, without asking options.Resolver for a formatter. A null pack
 * becomes nil, and nil reads back as null.
 */
using System.Buffers;
using MessagePack;
using MessagePack.Internal;
using System.Runtime.CompilerServices;
using UnityEngine;
using Systems.Persistence.MessagePacks;

 namespace MessagePack.Formatters.Systems.Persistence.MessagePacks
 {
     public sealed class BoothTextureableMessagePackFormatter : IMessagePackFormatter<
     global::Systems.Persistence.MessagePacks.BoothTextureableMessagePack>
    {
        public void Serialize(ref MessagePack.MessagePackWriter writer,
            global::Systems.Persistence.MessagePacks.BoothTextureableMessagePack value,
            MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }


            writer.WriteArrayHeader(1);
            writer.Write(value.TextureBytesInfo);
        }

        public global::Systems.Persistence.MessagePacks.BoothTextureableMessagePack Deserialize(
            ref MessagePack.MessagePackReader reader, MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            // Raises the nesting depth and throws past the configured maximum; Depth-- before the
            // return restores it.
            options.Security.DepthStep(ref reader);
            var length = reader.ReadArrayHeader();
            var textureBytesInfo = default(byte[]);

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        var spanTextureBytesInfo = reader.ReadBytes();
                        // Copies the bytes out of the reader into a new array. A nil entry gives a
                        // null sequence and so a null array.
                        textureBytesInfo = CodeGenHelpers.GetArrayFromNullableSequence(in spanTextureBytesInfo);
                        continue;
                    default:
                        reader.Skip();
                        continue;
                }
            }

            var __result = new global::Systems.Persistence.MessagePacks.BoothTextureableMessagePack();
            __result.TextureBytesInfo = textureBytesInfo;
            reader.Depth--;
            return __result;
        }
    }
}
