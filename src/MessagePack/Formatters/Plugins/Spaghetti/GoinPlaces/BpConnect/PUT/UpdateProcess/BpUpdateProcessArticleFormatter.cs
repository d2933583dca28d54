/*
 * Converts a BpUpdateProcessArticle to and from a MessagePack map of four string-valued entries.
 * Serialize writes the four precomputed keys in a fixed order, each followed by its string.
 * Deserialize reads the keys in any order, groups them by byte length and then by packed content,
 * and ignores entries it does not recognize. Count is a string member, so it passes through the
 * string formatter like the others.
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
    public sealed class BpUpdateProcessArticleFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Plugins.Spaghetti.GalreVik.BpConnect.PUT.UpdateProcess.BpUpdateProcessArticle>
    {
        /// <summary>
        /// The spans hold ready-encoded MessagePack strings so that WriteRaw can copy the key bytes
        /// directly into the output.
        /// </summary>
        private static global::System.ReadOnlySpan<byte> GetSpan_Count() => new byte[] { 166, 65, 110, 122, 97, 104, 108 };
        private static global::System.ReadOnlySpan<byte> GetSpan_ID() => new byte[] { 162, 73, 68 };
        private static global::System.ReadOnlySpan<byte> GetSpan_Name() => new byte[] { 164, 78, 97, 109, 101 };
        private static global::System.ReadOnlySpan<byte> GetSpan_UUID() => new byte[] { 164, 85, 85, 73, 68 };

        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::Plugins.Spaghetti.GalreVik.BpConnect.PUT.UpdateProcess.BpUpdateProcessArticle value, global::MessagePack.MessagePackSerializerOptions options)
        {
            var formatterResolver = options.Resolver;
            // The pair count written here must equal the four key/value pairs that follow.
            writer.WriteMapHeader(4);
            writer.WriteRaw(GetSpan_Count());
            // Count is serialized as a string value and not as a MessagePack integer, so readers
            // must expect a string in this slot.
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Count, options);
            writer.WriteRaw(GetSpan_ID());
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.ID, options);
            writer.WriteRaw(GetSpan_Name());
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Name, options);
            writer.WriteRaw(GetSpan_UUID());
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.UUID, options);
        }

        public global::Plugins.Spaghetti.GalreVik.BpConnect.PUT.UpdateProcess.BpUpdateProcessArticle Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            // A nil input throws an exception instead of producing an empty object.
            if (reader.TryReadNil())
            {
                throw new global::System.InvalidOperationException("typecode is null, struct not supported");
            }

            // Adds one level to the reader's depth counter and checks it against the security
            // limit. The decrement at the end undoes it.
            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadMapHeader();
            // The locals default to null, so absent keys leave their members null, and a repeated
            // key keeps its last value.
            var __Count__ = default(string);
            var __ID__ = default(string);
            var __Name__ = default(string);
            var __UUID__ = default(string);

            for (int i = 0; i < length; i++)
            {
                // Yields the key's payload bytes without the header byte that the stored spans
                // carry.
                var stringKey = global::MessagePack.Internal.CodeGenHelpers.ReadStringSpan(ref reader);
                // The keys have three payload lengths: six bytes for one member, two bytes for
                // another, and four bytes shared by two members.
                switch (stringKey.Length)
                {
                    case 6:
                        // A six-byte key whose packed value differs from the constant breaks out
                        // and has its value skipped.
                        if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) != 119195567812161UL)
                        {
                            break;
                        }

                        __Count__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        continue;
                    case 2:
                        // The two-byte case works the same way, with its own constant.
                        if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) != 17481UL)
                        {
                            break;
                        }

                        __ID__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        continue;
                    case 4:
                        // Both four-byte keys are told apart by a single packed value, so GetKey
                        // runs only once for this length.
                        switch (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey))
                        {
                            case 1145656661UL:
                                __UUID__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                continue;
                            case 1701667150UL:
                                __Name__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                continue;
                        }

                        // Reached only when a four-byte key matches neither constant.
                        break;
                }

                // Discards the value that follows an unmatched key, since the key itself has
                // already been consumed.
                reader.Skip();
            }

            var ____result = new global::Plugins.Spaghetti.GalreVik.BpConnect.PUT.UpdateProcess.BpUpdateProcessArticle();
            ____result.Count = __Count__;
            ____result.ID = __ID__;
            ____result.Name = __Name__;
            ____result.UUID = __UUID__;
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
