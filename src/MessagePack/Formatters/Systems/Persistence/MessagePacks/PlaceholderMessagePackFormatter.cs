/*
 * Converts a PlaceholderMessagePack to and from a two-element MessagePack array, with the scale
 * Vector3 at index 0 and the TextureData array at index 1. A null object is written as nil. Both
 * elements go through formatters from options.Resolver, so that resolver must supply Vector3 and
 * TextureData[] formatters, or GetFormatterWithVerify throws. The same index order is used when
 * writing and reading.
 */
using System.Buffers;
using MessagePack;
using UnityEngine;

namespace MessagePack.Formatters.Systems.Persistence.MessagePacks
{
    public sealed class PlaceholderMessagePackFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Systems.Persistence.MessagePacks.PlaceholderMessagePack>
    {

        public void Serialize(ref MessagePackWriter writer, global::Systems.Persistence.MessagePacks.PlaceholderMessagePack value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }
            global::MessagePack.IFormatterResolver resolver = options.Resolver;
            // The count of two matches the two values written below, and a reader relies on it to
            // know where this object ends.
            writer.WriteArrayHeader(2);
            global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<Vector3>(resolver).Serialize(ref writer, value.scale, options);
            global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<global::Systems.Persistence.MessagePacks.TextureData[]>(resolver).Serialize(ref writer, value.textures, options);
        }

        public global::Systems.Persistence.MessagePacks.PlaceholderMessagePack Deserialize(ref MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }
            // Raises reader.Depth for this object and throws if the security limit is passed. The
            // decrement after the loop restores it.
            options.Security.DepthStep(ref reader);
            global::MessagePack.IFormatterResolver resolver = options.Resolver;
            // A header of 0 yields an object whose scale and textures both keep their constructor
            // values.
            int num = reader.ReadArrayHeader();
            global::Systems.Persistence.MessagePacks.PlaceholderMessagePack placeholderMessagePack = new global::Systems.Persistence.MessagePacks.PlaceholderMessagePack();
            for (int i = 0; i < num; i++)
            {
                switch (i)
                {
                    case 0:
                        placeholderMessagePack.scale = global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<Vector3>(resolver).Deserialize(ref reader, options);
                        break;
                    case 1:
                        // Any DepthStep calls made while the textures are read start from the
                        // depth already raised for this object, so deep nesting inside textures
                        // reaches the limit sooner.
                        placeholderMessagePack.textures = global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<global::Systems.Persistence.MessagePacks.TextureData[]>(resolver).Deserialize(ref reader, options);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }
            reader.Depth--;
            return placeholderMessagePack;
        }
    }
}
