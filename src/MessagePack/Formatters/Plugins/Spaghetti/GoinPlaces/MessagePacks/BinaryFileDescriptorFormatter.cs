#pragma warning disable 108
#pragma warning disable 162
#pragma warning disable 219
#pragma warning disable 414
#pragma warning disable 168

namespace MessagePack.Formatters.Plugins.Spaghetti.GoinPlaces.MessagePacks
{
    using System.Buffers;

    public sealed class BinaryFileDescriptorFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Plugins.Spaghetti.GalreVik.MessagePacks.BinaryFileDescriptor>
    {

        public void Serialize(ref MessagePackWriter writer, global::Plugins.Spaghetti.GalreVik.MessagePacks.BinaryFileDescriptor value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            writer.WriteArrayHeader(3);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Source, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.FileName, options);
            writer.Write(value.Bytes);
        }

        public global::Plugins.Spaghetti.GalreVik.MessagePacks.BinaryFileDescriptor Deserialize(ref MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var __Source__ = default(string);
            var __FileName__ = default(string);
            var __Bytes__ = default(byte[]);

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        __Source__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 1:
                        __FileName__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 2:
                        __Bytes__ = global::MessagePack.Internal.CodeGenHelpers.GetArrayFromNullableSequence(reader.ReadBytes());
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            var ____result = new global::Plugins.Spaghetti.GalreVik.MessagePacks.BinaryFileDescriptor();
            ____result.Source = __Source__;
            ____result.FileName = __FileName__;
            ____result.Bytes = __Bytes__;
            reader.Depth--;
            return ____result;
        }
    }

}

#pragma warning restore 108
#pragma warning restore 162
#pragma warning restore 219
#pragma warning restore 414
#pragma warning restore 168
