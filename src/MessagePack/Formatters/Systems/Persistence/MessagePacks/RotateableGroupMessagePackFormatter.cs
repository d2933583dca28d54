/*
 * Converts a RotateableGroupMessagePack to and from a two-element MessagePack array: an integer
 * file id, then an array of RotatableMessagePack entries that the resolver's Rotatable formatter
 * writes one by one. Deserialize assigns the two members by position and skips anything after
 * them.
 */
using Systems.Persistence.MessagePacks;
using MessagePack;
using MessagePack.Formatters;
using MessagePack.Resolvers;

namespace MessagePack.Formatters.Systems.Persistence.MessagePacks
{
    public sealed class RotateableGroupMessagePackFormatter : IMessagePackFormatter<global::Systems.Persistence.MessagePacks.RotateableGroupMessagePack>
    {
        public void Serialize(ref MessagePackWriter writer, global::Systems.Persistence.MessagePacks.RotateableGroupMessagePack value, MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }
            
            IFormatterResolver formatterResolver = options.Resolver;
            writer.WriteArrayHeader(2);
            // The integer is written in the smallest MessagePack integer form that holds it;
            // ReadInt32 on the other side throws if the stored value does not fit in an int.
            writer.Write(value.FileID);
            formatterResolver.GetFormatterWithVerify<global::Systems.Persistence.MessagePacks.RotatableMessagePack[]>().Serialize(ref writer, value.RotatableMessagePacks, options);
        }

        public global::Systems.Persistence.MessagePacks.RotateableGroupMessagePack Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }
            
            options.Security.DepthStep(ref reader);
            IFormatterResolver formatterResolver = options.Resolver;
            int rangeNum = reader.ReadArrayHeader();
            // A one-element array sets only FileID and leaves RotatableMessagePacks as this
            // constructor leaves it.
            global::Systems.Persistence.MessagePacks.RotateableGroupMessagePack result = new global::Systems.Persistence.MessagePacks.RotateableGroupMessagePack();
            for (int i = 0; i < rangeNum; i++)
            {
                switch (i)
                {
                    case 0:
                        result.FileID = reader.ReadInt32();
                        continue;
                    case 1:
                        // A stored nil comes back as a null array, not an empty one, matching how
                        // a null array was written.
                        result.RotatableMessagePacks = formatterResolver.GetFormatterWithVerify<global::Systems.Persistence.MessagePacks.RotatableMessagePack[]>().Deserialize(ref reader, options);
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
