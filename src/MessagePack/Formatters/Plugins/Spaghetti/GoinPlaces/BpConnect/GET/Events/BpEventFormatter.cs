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

    public sealed class BpEventFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Events.BpEvent>
    {

        // @Anlass
        private static global::System.ReadOnlySpan<byte> GetSpan_Reason() { return new byte[7 + 1] { 167, 64, 65, 110, 108, 97, 115, 115 }; }

        // @Datum
        private static global::System.ReadOnlySpan<byte> GetSpan_Date() { return new byte[6 + 1] { 166, 64, 68, 97, 116, 117, 109 }; }

        // @ID
        private static global::System.ReadOnlySpan<byte> GetSpan_ID() { return new byte[3 + 1] { 163, 64, 73, 68 }; }

        // @AlvaVo-VA
        private static global::System.ReadOnlySpan<byte> GetSpan_IsAlvaVoEvent() { return new byte[10 + 1] { 170, 64, 65, 108, 118, 97, 86, 111, 45, 86, 65 }; }

        // @Veranstalter
        private static global::System.ReadOnlySpan<byte> GetSpan_Host() { return new byte[13 + 1] { 173, 64, 86, 101, 114, 97, 110, 115, 116, 97, 108, 116, 101, 114 }; }

        // children
        private static global::System.ReadOnlySpan<byte> GetSpan_Articles() { return new byte[8 + 1] { 168, 99, 104, 105, 108, 100, 114, 101, 110 }; }

        public void Serialize(ref MessagePackWriter writer, global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Events.BpEvent value, global::MessagePack.MessagePackSerializerOptions options)
        {
            var formatterResolver = options.Resolver;
            writer.WriteMapHeader(6);

            writer.WriteRaw(GetSpan_Reason());
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Reason, options);
            writer.WriteRaw(GetSpan_Date());
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Date, options);
            writer.WriteRaw(GetSpan_ID());
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.ID, options);
            writer.WriteRaw(GetSpan_IsAlvaVoEvent());
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.IsAlvaVoEvent, options);
            writer.WriteRaw(GetSpan_Host());
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Host, options);
            writer.WriteRaw(GetSpan_Articles());
            formatterResolver.GetFormatterWithVerify<global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Events.BpEventArticle[]>().Serialize(ref writer, value.Articles, options);
        }

        public global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Events.BpEvent Deserialize(ref MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                throw new global::System.InvalidOperationException("typecode is null, struct not supported");
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadMapHeader();
            var result = new global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Events.BpEvent();


            for (int i = 0; i < length; i++)
            {
                var stringKey = global::MessagePack.Internal.CodeGenHelpers.ReadStringSpan(ref reader);

                switch (stringKey.Length)
                {
                    case 7: // @Anlass
                        if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) == 32496484589912384UL)
                        {
                            result.Reason = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                            continue;
                        }
                        break;
                    case 6: // @Datum
                        if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) == 120351231132736UL)
                        {
                            result.Date = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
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
                    case 10: // @AlvaVo-VA
                        if (global::System.MemoryExtensions.SequenceEqual(stringKey, GetSpan_IsAlvaVoEvent().Slice(1)))
                        {
                            result.IsAlvaVoEvent = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                            continue;
                        }
                        break;
                    case 13: // @Veranstalter
                        if (global::System.MemoryExtensions.SequenceEqual(stringKey, GetSpan_Host().Slice(1)))
                        {
                            result.Host = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                            continue;
                        }
                        break;
                    case 8: // children
                        if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) == 7954890092460992611UL)
                        {
                            result.Articles = formatterResolver.GetFormatterWithVerify<global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Events.BpEventArticle[]>().Deserialize(ref reader, options);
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
