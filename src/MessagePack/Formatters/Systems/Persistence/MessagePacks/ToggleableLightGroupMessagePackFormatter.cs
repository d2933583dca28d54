/*
 * Converts a ToggleableLightGroupMessagePack to and from a two-element MessagePack array: an
 * integer FileID followed by an array of ToggleableLightMessagePack. A null group is written as
 * nil and read back as null. The child array passes through the resolver's array formatter, so
 * each child element is also read under the reader's depth limit.
 */
#pragma warning disable CS8609
#nullable enable
#pragma warning disable 168
#pragma warning disable 219
#pragma warning disable 414
#pragma warning disable 618
#pragma warning disable 612

using System.Buffers;
using MessagePack;
using Systems.Persistence.MessagePacks;


namespace MessagePack.Formatters.Systems.Persistence.MessagePacks
{
    public sealed class ToggleableLightGroupMessagePackFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Systems.Persistence.MessagePacks.ToggleableLightGroupMessagePack>
    {

        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::Systems.Persistence.MessagePacks.ToggleableLightGroupMessagePack value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value is null)
            {
                // A null group becomes nil, and Deserialize maps it back to null.
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            // Two elements follow: FileID at index 0 and the child array at index 1.
            writer.WriteArrayHeader(2);
            writer.Write(value.FileID);
            // The child array is serialized through the resolver, and each child uses the
            // formatter registered for ToggleableLightMessagePack.
            formatterResolver.GetFormatterWithVerify<global::Systems.Persistence.MessagePacks.ToggleableLightMessagePack[]>().Serialize(ref writer, value.ToggleableLightMessagePacks, options);
        }

        public global::Systems.Persistence.MessagePacks.ToggleableLightGroupMessagePack Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                // A nil input yields null instead of an exception.
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            // Members are assigned on this instance as elements arrive. A one-element array sets
            // only FileID and leaves ToggleableLightMessagePacks at its default.
            var ____result = new global::Systems.Persistence.MessagePacks.ToggleableLightGroupMessagePack();

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        // Throws if the first element is not an integer that fits in 32 bits.
                        ____result.FileID = reader.ReadInt32();
                        break;
                    case 1:
                        ____result.ToggleableLightMessagePacks = formatterResolver.GetFormatterWithVerify<global::Systems.Persistence.MessagePacks.ToggleableLightMessagePack[]>().Deserialize(ref reader, options);
                        break;
                    default:
                        // Elements after index 1 are skipped.
                        reader.Skip();
                        break;
                }
            }

            // Undoes the DepthStep before the result is returned.
            reader.Depth--;
            return ____result;
        }
    }
}

#pragma warning restore 168
#pragma warning restore 219
#pragma warning restore 414
#pragma warning restore 618
#pragma warning restore 612
#pragma warning restore CS8603
#pragma warning restore CS8618
#pragma warning restore CS8601
#pragma warning restore CS8604
#pragma warning restore CS8625
#pragma warning restore CS8631
#pragma warning restore IDE1006
