/*
 * Converts a BpUpdateProcess to and from a MessagePack map of five entries: four strings and an
 * array of BpUpdateProcessArticle. Serialize writes each precomputed key and then its value, in a
 * fixed order. Deserialize accepts the keys in any order, matches each by byte length and packed
 * content, and skips unknown entries. The result object is filled only after the whole map has
 * been read. The Articles array is handled by the resolver's array formatter, whose elements use
 * the BpUpdateProcessArticle formatter, so each article map adds a nesting level under the same
 * depth limit.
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
using Plugins.Spaghetti.GalreVik.BpConnect.PUT.UpdateProcess;


namespace MessagePack.Formatters.Plugins.Spaghetti.GoinPlaces.BpConnect.PUT.UpdateProcess
{
    public sealed class BpUpdateProcessFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Plugins.Spaghetti.GalreVik.BpConnect.PUT.UpdateProcess.BpUpdateProcess>
    {
        /// <summary>
        /// The spans are pre-encoded MessagePack strings that WriteRaw copies verbatim. Their byte
        /// lengths set the cases used in Deserialize.
        /// </summary>
        private static global::System.ReadOnlySpan<byte> GetSpan_EventID() => new byte[] { 168, 69, 118, 101, 110, 116, 95, 73, 68 };
        private static global::System.ReadOnlySpan<byte> GetSpan_ProcessDate() => new byte[] { 168, 86, 71, 95, 68, 97, 116, 117, 109 };
        private static global::System.ReadOnlySpan<byte> GetSpan_ProcessName() => new byte[] { 167, 86, 71, 95, 78, 97, 109, 101 };
        private static global::System.ReadOnlySpan<byte> GetSpan_ProcessType() => new byte[] { 166, 86, 71, 95, 84, 121, 112 };
        private static global::System.ReadOnlySpan<byte> GetSpan_Articles() => new byte[] { 167, 65, 114, 116, 105, 107, 101, 108 };

        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::Plugins.Spaghetti.GalreVik.BpConnect.PUT.UpdateProcess.BpUpdateProcess value, global::MessagePack.MessagePackSerializerOptions options)
        {
            var formatterResolver = options.Resolver;
            // Five pairs follow. This number must change whenever a WriteRaw and Serialize pair is
            // added or removed.
            writer.WriteMapHeader(5);
            writer.WriteRaw(GetSpan_EventID());
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.EventID, options);
            writer.WriteRaw(GetSpan_ProcessDate());
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.ProcessDate, options);
            writer.WriteRaw(GetSpan_ProcessName());
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.ProcessName, options);
            writer.WriteRaw(GetSpan_ProcessType());
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.ProcessType, options);
            writer.WriteRaw(GetSpan_Articles());
            // The article array is written through the array formatter from the resolver, and a
            // null array is passed to it unchanged.
            formatterResolver.GetFormatterWithVerify<global::Plugins.Spaghetti.GalreVik.BpConnect.PUT.UpdateProcess.BpUpdateProcessArticle[]>().Serialize(ref writer, value.Articles, options);
        }

        public global::Plugins.Spaghetti.GalreVik.BpConnect.PUT.UpdateProcess.BpUpdateProcess Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            // A nil input throws an exception instead of returning null.
            if (reader.TryReadNil())
            {
                throw new global::System.InvalidOperationException("typecode is null, struct not supported");
            }

            // Counts this map as one nesting level. The nested article maps reached through
            // Articles each count another level.
            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadMapHeader();
            // Values collected here default to null until their key is seen, and the last
            // occurrence of a repeated key wins.
            var __EventID__ = default(string);
            var __ProcessDate__ = default(string);
            var __ProcessName__ = default(string);
            var __ProcessType__ = default(string);
            var __Articles__ = default(global::Plugins.Spaghetti.GalreVik.BpConnect.PUT.UpdateProcess.BpUpdateProcessArticle[]);

            for (int i = 0; i < length; i++)
            {
                // Reads the key's payload, whose length picks the branch below.
                var stringKey = global::MessagePack.Internal.CodeGenHelpers.ReadStringSpan(ref reader);
                // The keys have three payload lengths: eight and seven bytes, each shared by two
                // members, and six bytes, used by one member.
                switch (stringKey.Length)
                {
                    case 8:
                        // The two eight-byte keys are told apart by one packed value. An
                        // eight-byte key matching neither constant reaches the break.
                        switch (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey))
                        {
                            case 4920569021551965765UL:
                                __EventID__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                continue;
                            case 7887338283517036374UL:
                                __ProcessDate__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                continue;
                        }

                        // Leaves the length switch so that the unmatched value is skipped.
                        break;
                    case 7:
                        // The seven-byte length covers ProcessName and Articles, so a single
                        // GetKey result decides between a string and an article array.
                        switch (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey))
                        {
                            case 28549237341898582UL:
                                __ProcessName__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                continue;
                            case 30510809489896001UL:
                                __Articles__ = formatterResolver.GetFormatterWithVerify<global::Plugins.Spaghetti.GalreVik.BpConnect.PUT.UpdateProcess.BpUpdateProcessArticle[]>().Deserialize(ref reader, options);
                                continue;
                        }

                        break;
                    case 6:
                        // The only six-byte key. A mismatch breaks out to the skip.
                        if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) != 123666408884054UL)
                        {
                            break;
                        }

                        __ProcessType__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        continue;
                }

                // The key has already been read, so this discards only its value. For example, a
                // map that also carries a key of length three is read normally, and that extra
                // entry is ignored.
                reader.Skip();
            }

            // The object is built only after every pair has been read, so each member is assigned
            // exactly once.
            var ____result = new global::Plugins.Spaghetti.GalreVik.BpConnect.PUT.UpdateProcess.BpUpdateProcess();
            ____result.EventID = __EventID__;
            ____result.ProcessDate = __ProcessDate__;
            ____result.ProcessName = __ProcessName__;
            ____result.ProcessType = __ProcessType__;
            ____result.Articles = __Articles__;
            // Undoes the depth step taken at the start of Deserialize.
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
