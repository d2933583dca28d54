/*
 * Converts a SerializeTransformMessagePack to and from a five-element MessagePack array holding an
 * enabled flag, a position, a rotation, a local scale and a path string. The Unity vector and
 * quaternion values go through resolver formatters, so the resolver in the options must supply
 * formatters for Vector3 and Quaternion.
 */
using Systems.Persistence.MessagePacks;
using MessagePack;
using MessagePack.Formatters;
using UnityEngine;
using MessagePack.Resolvers;

namespace MessagePack.Formatters.Systems.Persistence.MessagePacks
{
    public sealed class SerializeTransformMessagePackFormatter : IMessagePackFormatter<global::Systems.Persistence.MessagePacks.SerializeTransformMessagePack>
    {
        public void Serialize(ref MessagePackWriter writer, global::Systems.Persistence.MessagePacks.SerializeTransformMessagePack value, MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }
            
            IFormatterResolver formatterResolver = options.Resolver;
            // The layout is 0 enabled, 1 position, 2 rotation, 3 local scale, 4 path. Position and
            // local scale share the Vector3 formatter, so swapping their order causes no type
            // error on read but silently exchanges the two values.
            writer.WriteArrayHeader(5);
            writer.Write(value.Enabled);
            formatterResolver.GetFormatterWithVerify<Vector3>().Serialize(ref writer, value.Position, options);
            formatterResolver.GetFormatterWithVerify<Quaternion>().Serialize(ref writer, value.Rotation, options);
            formatterResolver.GetFormatterWithVerify<Vector3>().Serialize(ref writer, value.LocalScale, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Path, options);
        }

        public global::Systems.Persistence.MessagePacks.SerializeTransformMessagePack Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }
            
            options.Security.DepthStep(ref reader);
            IFormatterResolver formatterResolver = options.Resolver;
            int rangeNum = reader.ReadArrayHeader();
            // With fewer than five elements, the unread members keep the values this constructor
            // gives them.
            global::Systems.Persistence.MessagePacks.SerializeTransformMessagePack result = new global::Systems.Persistence.MessagePacks.SerializeTransformMessagePack();
            for (int i = 0; i < rangeNum; i++)
            {
                switch (i)
                {
                    case 0:
                        // Enabled comes first and must be a boolean token.
                        result.Enabled = reader.ReadBoolean();
                        continue;
                    case 1:
                        result.Position = formatterResolver.GetFormatterWithVerify<Vector3>().Deserialize(ref reader, options);
                        continue;
                    case 2:
                        result.Rotation = formatterResolver.GetFormatterWithVerify<Quaternion>().Deserialize(ref reader, options);
                        continue;
                    case 3:
                        result.LocalScale = formatterResolver.GetFormatterWithVerify<Vector3>().Deserialize(ref reader, options);
                        continue;
                    case 4:
                        // A nil path reads back as null.
                        result.Path = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        continue;
                    default:
                        reader.Skip();
                        continue;
                }
            }

            reader.Depth--;
            return result;
        }
    }
}
