#pragma warning disable 108
#pragma warning disable 162
#pragma warning disable 219
#pragma warning disable 414
#pragma warning disable 168

namespace MessagePack.Formatters.Plugins.GoinPlaces.BoxImporter
{
    using System.Buffers;

    public sealed class BoxFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Plugins.GalreVik.BoxImporter.Box>
    {

        public void Serialize(ref MessagePackWriter writer, global::Plugins.GalreVik.BoxImporter.Box value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }

            var formatterResolver = options.Resolver;
            writer.WriteArrayHeader(4);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.FileName, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Json, options);
            formatterResolver.GetFormatterWithVerify<global::System.Collections.Generic.Dictionary<string, global::Plugins.Spaghetti.GalreVik.MessagePacks.BinaryFileDescriptor>>().Serialize(ref writer, value.Textures, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Name, options);
        }

        public global::Plugins.GalreVik.BoxImporter.Box Deserialize(ref MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var __FileName__ = default(string);
            var __Json__ = default(string);
            var __Textures__ = default(global::System.Collections.Generic.Dictionary<string, global::Plugins.Spaghetti.GalreVik.MessagePacks.BinaryFileDescriptor>);
            var __Name__ = default(string);

            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        __FileName__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 1:
                        __Json__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    case 2:
                        __Textures__ = formatterResolver.GetFormatterWithVerify<global::System.Collections.Generic.Dictionary<string, global::Plugins.Spaghetti.GalreVik.MessagePacks.BinaryFileDescriptor>>().Deserialize(ref reader, options);
                        break;
                    case 3:
                        __Name__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            var ____result = new global::Plugins.GalreVik.BoxImporter.Box();
            ____result.FileName = __FileName__;
            ____result.Json = __Json__;
            ____result.Textures = __Textures__;
            ____result.Name = __Name__;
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
