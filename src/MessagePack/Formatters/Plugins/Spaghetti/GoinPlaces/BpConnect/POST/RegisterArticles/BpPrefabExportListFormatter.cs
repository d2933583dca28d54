/*
 * Wraps an array of BpPrefabExport in a MessagePack map with a single entry. Serialize writes that
 * one key and hands the array to the formatter the resolver supplies for BpPrefabExport[], which
 * handles the elements. Deserialize looks only for that key, discards any other entries, and
 * leaves Articles null when the key is missing.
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
using Plugins.Spaghetti.GalreVik.BpConnect.POST.RegisterArticles;


namespace MessagePack.Formatters.Plugins.Spaghetti.GoinPlaces.BpConnect.POST.RegisterArticles
{
    public sealed class BpPrefabExportListFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Plugins.Spaghetti.GalreVik.BpConnect.POST.RegisterArticles.BpPrefabExportList>
    {
        private static global::System.ReadOnlySpan<byte> GetSpan_Articles() => new byte[] { 168, 97, 114, 116, 105, 99, 108, 101, 115 };

        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::Plugins.Spaghetti.GalreVik.BpConnect.POST.RegisterArticles.BpPrefabExportList value, global::MessagePack.MessagePackSerializerOptions options)
        {
            var formatterResolver = options.Resolver;
            // Exactly one key/value pair follows, and it must agree with the single WriteRaw and
            // Serialize pair below.
            writer.WriteMapHeader(1);
            writer.WriteRaw(GetSpan_Articles());
            // Looks up the array formatter through the resolver on each call. How the elements and
            // a null array are written depends on that formatter.
            formatterResolver.GetFormatterWithVerify<global::Plugins.Spaghetti.GalreVik.BpConnect.POST.RegisterArticles.BpPrefabExport[]>().Serialize(ref writer, value.Articles, options);
        }

        public global::Plugins.Spaghetti.GalreVik.BpConnect.POST.RegisterArticles.BpPrefabExportList Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            // A nil where the map should be throws an exception, unlike formatters that map nil to
            // null.
            if (reader.TryReadNil())
            {
                throw new global::System.InvalidOperationException("typecode is null, struct not supported");
            }

            // Counts this map as one nesting level, and the nested element maps count further
            // levels under the same limit.
            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadMapHeader();
            // Stays null if no matching key appears in the map.
            var __Articles__ = default(global::Plugins.Spaghetti.GalreVik.BpConnect.POST.RegisterArticles.BpPrefabExport[]);

            for (int i = 0; i < length; i++)
            {
                // Reads the key's payload bytes. Only one length, eight, can match.
                var stringKey = global::MessagePack.Internal.CodeGenHelpers.ReadStringSpan(ref reader);
                switch (stringKey.Length)
                {
                    case 8:
                        // Compares the packed key with a single constant. For example, in a
                        // two-entry map where the second key is a different eight-byte key, the
                        // first entry sets Articles and the second entry's value is skipped.
                        if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) != 8315171461236290145UL)
                        {
                            break;
                        }

                        __Articles__ = formatterResolver.GetFormatterWithVerify<global::Plugins.Spaghetti.GalreVik.BpConnect.POST.RegisterArticles.BpPrefabExport[]>().Deserialize(ref reader, options);
                        // Skips the Skip() call, because the array formatter has already consumed
                        // the value.
                        continue;
                }

                // Discards the value of any key that did not match, so the loop stays aligned on
                // key/value pairs.
                reader.Skip();
            }

            var ____result = new global::Plugins.Spaghetti.GalreVik.BpConnect.POST.RegisterArticles.BpPrefabExportList();
            ____result.Articles = __Articles__;
            // Balances the earlier DepthStep before the result is returned.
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
