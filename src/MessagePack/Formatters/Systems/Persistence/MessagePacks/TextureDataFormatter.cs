/*
 * Converts a TextureData to and from a three-element MessagePack array of width, height and data,
 * identified by position. Serialize writes the two integers directly and the data through the
 * string formatter. Deserialize rejects nil, reads the elements by index into locals, and builds
 * the result after the loop, so missing elements leave zero widths and heights or null data.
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
    public sealed class TextureDataFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Systems.Persistence.MessagePacks.TextureData>
    {

        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::Systems.Persistence.MessagePacks.TextureData value, global::MessagePack.MessagePackSerializerOptions options)
        {
            var formatterResolver = options.Resolver;
            // Three elements follow, in the index order used by the cases in Deserialize.
            writer.WriteArrayHeader(3);
            // Width and Height are written with the writer's own integer encoding and do not go
            // through the resolver.
            writer.Write(value.Width);
            writer.Write(value.Height);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Data, options);
        }

        public global::Systems.Persistence.MessagePacks.TextureData Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                // A nil input throws an exception instead of returning null or a zeroed value.
                throw new global::System.InvalidOperationException("typecode is null, struct not supported");
            }

            // Counts one nesting level, and the reader.Depth-- before the return undoes it.
            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            // The locals start at 0, 0 and null. A two-element array therefore yields a result
            // with Data still null.
            var __Width__ = default(int);
            var __Height__ = default(int);
            var __Data__ = default(string);

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        // ReadInt32 throws if the element is not an integer that fits in 32 bits.
                        __Width__ = reader.ReadInt32();
                        break;
                    case 1:
                        __Height__ = reader.ReadInt32();
                        break;
                    case 2:
                        __Data__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    default:
                        // Any element after index 2 is discarded, so longer arrays are still read.
                        reader.Skip();
                        break;
                }
            }

            // The result is assembled only after all elements have been read.
            var ____result = new global::Systems.Persistence.MessagePacks.TextureData();
            ____result.Width = __Width__;
            ____result.Height = __Height__;
            ____result.Data = __Data__;
            // Balances the earlier DepthStep.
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
