/*
 * Converts a NestedKeyValuePair to and from a MessagePack map with three string-keyed entries, so
 * the wire form does not depend on member order. Serialize writes each precomputed key followed by
 * its value. Deserialize reads the keys in any order, matches each by its byte length and then by
 * a packed numeric key, and skips anything it does not recognize. Children is an array of the same
 * type, so nested pairs are read and written through the resolver's array formatter, and the
 * reader's depth counter limits how deep that nesting may go.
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
using Plugins.Spaghetti.GalreVik.BpConnect;


namespace MessagePack.Formatters.Plugins.Spaghetti.GoinPlaces.BpConnect
{
    public sealed class NestedKeyValuePairFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Plugins.Spaghetti.GalreVik.BpConnect.NestedKeyValuePair>
    {
        /// <summary>
        /// Each span holds a complete MessagePack string, a header byte followed by the key bytes,
        /// so Serialize can copy it with WriteRaw instead of encoding the key on every call.
        /// </summary>
        private static global::System.ReadOnlySpan<byte> GetSpan_Name() => new byte[] { 164, 110, 97, 109, 101 };
        private static global::System.ReadOnlySpan<byte> GetSpan_Value() => new byte[] { 165, 118, 97, 108, 117, 101 };
        private static global::System.ReadOnlySpan<byte> GetSpan_Children() => new byte[] { 168, 99, 104, 105, 108, 100, 114, 101, 110 };

        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::Plugins.Spaghetti.GalreVik.BpConnect.NestedKeyValuePair value, global::MessagePack.MessagePackSerializerOptions options)
        {
            var formatterResolver = options.Resolver;
            // This count must equal the number of key/value pairs written below, because a reader
            // relies on it to know how many pairs follow.
            writer.WriteMapHeader(3);
            writer.WriteRaw(GetSpan_Name());
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Name, options);
            writer.WriteRaw(GetSpan_Value());
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Value, options);
            writer.WriteRaw(GetSpan_Children());
            // The whole Children array, null or not, is handed to the resolver's array formatter,
            // which handles the elements of this same type.
            formatterResolver.GetFormatterWithVerify<global::Plugins.Spaghetti.GalreVik.BpConnect.NestedKeyValuePair[]>().Serialize(ref writer, value.Children, options);
        }

        public global::Plugins.Spaghetti.GalreVik.BpConnect.NestedKeyValuePair Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            // A nil where the map should be throws an exception instead of producing an empty
            // instance.
            if (reader.TryReadNil())
            {
                throw new global::System.InvalidOperationException("typecode is null, struct not supported");
            }

            // Counts one nesting level against the depth limit in the security options before the
            // map is read. The reader.Depth-- at the end undoes it, and each nested element
            // reached through Children steps the counter again.
            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadMapHeader();
            // Values are gathered in locals and copied onto the result only after the whole map is
            // read. A key that never appears leaves its member null, and a key that appears twice
            // keeps its last value.
            var __Name__ = default(string);
            var __Value__ = default(string);
            var __Children__ = default(global::Plugins.Spaghetti.GalreVik.BpConnect.NestedKeyValuePair[]);

            for (int i = 0; i < length; i++)
            {
                // Reads the key's payload bytes without the string header. The length switch below
                // turns away most unknown keys before any key comparison.
                var stringKey = global::MessagePack.Internal.CodeGenHelpers.ReadStringSpan(ref reader);
                switch (stringKey.Length)
                {
                    case 4:
                        // GetKey packs the key bytes into an unsigned number, which is compared
                        // with a fixed constant. A four-byte key that does not match leaves the
                        // switch and has its value skipped.
                        if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) != 1701667182UL)
                        {
                            break;
                        }

                        __Name__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        // continue bypasses reader.Skip() because the string formatter has already
                        // consumed the value.
                        continue;
                    case 5:
                        if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) != 435761734006UL)
                        {
                            break;
                        }

                        __Value__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        continue;
                    case 8:
                        if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) != 7954890092460992611UL)
                        {
                            break;
                        }

                        __Children__ = formatterResolver.GetFormatterWithVerify<global::Plugins.Spaghetti.GalreVik.BpConnect.NestedKeyValuePair[]>().Deserialize(ref reader, options);
                        continue;
                }

                // Reached for any key length with no case and for any mismatched key. The key has
                // already been read, so Skip discards only its value. For example, a map with an
                // extra entry whose key is six bytes long still yields Name, Value and Children.
                reader.Skip();
            }

            var ____result = new global::Plugins.Spaghetti.GalreVik.BpConnect.NestedKeyValuePair();
            ____result.Name = __Name__;
            ____result.Value = __Value__;
            ____result.Children = __Children__;
            // Balances the DepthStep above, so that sibling objects read later are not charged for
            // this object's nesting level.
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
