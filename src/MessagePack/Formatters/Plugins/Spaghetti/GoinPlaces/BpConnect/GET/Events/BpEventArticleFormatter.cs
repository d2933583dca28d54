#pragma warning disable 108
#pragma warning disable 162
#pragma warning disable 219
#pragma warning disable 414
#pragma warning disable 168

namespace MessagePack.Formatters.Plugins.Spaghetti.GoinPlaces.BpConnect.GET.Events
{
    using System;
    using System.Buffers;
    using MessagePack;

    public sealed class BpEventArticleFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Events.BpEventArticle>
    {

        // @Anzahl
        private static global::System.ReadOnlySpan<byte> GetSpan_Count() { return new byte[7 + 1] { 167, 64, 65, 110, 122, 97, 104, 108 }; }

        // @Bestand
        private static global::System.ReadOnlySpan<byte> GetSpan_Stock() { return new byte[8 + 1] { 168, 64, 66, 101, 115, 116, 97, 110, 100 }; }

        // @ID
        private static global::System.ReadOnlySpan<byte> GetSpan_ID() { return new byte[3 + 1] { 163, 64, 73, 68 }; }

        // @Name
        private static global::System.ReadOnlySpan<byte> GetSpan_Name() { return new byte[5 + 1] { 165, 64, 78, 97, 109, 101 }; }

        // @Rest
        private static global::System.ReadOnlySpan<byte> GetSpan_Remaining() { return new byte[5 + 1] { 165, 64, 82, 101, 115, 116 }; }

        public void Serialize(ref MessagePackWriter writer, global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Events.BpEventArticle value, global::MessagePack.MessagePackSerializerOptions options)
        {
            var formatterResolver = options.Resolver;
            writer.WriteMapHeader(5);

            writer.WriteRaw(GetSpan_Count());
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Count, options);
            writer.WriteRaw(GetSpan_Stock());
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Stock, options);
            writer.WriteRaw(GetSpan_ID());
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.ID, options);
            writer.WriteRaw(GetSpan_Name());
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Name, options);
            writer.WriteRaw(GetSpan_Remaining());
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Remaining, options);
        }

        public global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Events.BpEventArticle Deserialize(ref MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                throw new global::System.InvalidOperationException("typecode is null, struct not supported");
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadMapHeader();
            var result = new global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Events.BpEventArticle();


            for (int i = 0; i < length; i++)
            {
                var stringKey = global::MessagePack.Internal.CodeGenHelpers.ReadStringSpan(ref reader);

                switch (stringKey.Length)
                {
                    case 7: // @Anzahl
                        if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) == 30514065359913280UL)
                        {
                            result.Count = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                            continue;
                        }
                        break;
                    case 8: // @Bestand
                        if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) == 7236828804011082304UL)
                        {
                            result.Stock = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                            continue;
                        }
                        break;
                    case 3: // @ID
                        if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) == 4475200UL)
                        {
                            result.ID = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                            continue;
                        }
                        break;
                    case 5:
                        switch (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey))
                        {
                            case 435626790464UL: // @Name
                                result.Name = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                continue;
                            case 500152226368UL: // @Rest
                                result.Remaining = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                continue;
                        }
                        break;
                }

                reader.Skip();
            }


            reader.Depth--;
            return result;
        }
    }

}

#pragma warning restore 108
#pragma warning restore 162
#pragma warning restore 219
#pragma warning restore 414
#pragma warning restore 168
