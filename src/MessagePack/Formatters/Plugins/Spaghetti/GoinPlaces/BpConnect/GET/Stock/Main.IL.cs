/*
 * Converts the stock, registered-article and process types of the BpConnect GET plugin to and from
 * MessagePack maps keyed by strings, with one formatter class per type. Each Serialize writes a
 * map header with a fixed entry count. It then writes, for each property, a pre-encoded key copied
 * with WriteRaw, followed by the value from the formatter that options.Resolver returns. Each
 * Deserialize reads the map header and matches every key first by its byte length, then by the
 * 64-bit number AutomataKeyGen.GetKey packs from its bytes. It holds the values in locals and
 * builds the object only after the loop. The classes keep no state besides the static key spans,
 * and each map read is wrapped in a DepthStep and Depth-- pair.
 */
namespace MessagePack.Formatters.Plugins.Spaghetti.GoinPlaces.BpConnect.GET.Stock
{
    /// <summary>
    /// Maps a BpStockArticle to a five-entry map with a string value for every property; Serialize
    /// and Deserialize agree on keys through the GetSpan_ helpers below and the packed numbers in
    /// the switch that match them.
    /// </summary>
    public sealed class BpStockArticleFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Stock.BpStockArticle>
    {
		/// <summary>
		/// Each helper returns a key already encoded for the wire: one leading header byte and then
		/// the key bytes, so the size 1 + 8 means an eight-byte key, which Deserialize looks for
		/// under case 8. For a byte array of constants returned as ReadOnlySpan&lt;byte&gt;, C#
		/// points the span at static data, so no array is allocated per call.
		/// </summary>
		static global::System.ReadOnlySpan<byte> GetSpan_Stock() => new byte[1 + 8] { 168, 64, 66, 101, 115, 116, 97, 110, 100 };
		/// <summary>
		/// Three key bytes after the header; Deserialize recognises this key under case 3, and the
		/// same bytes serve as the ID key of the registered-article and process-article formatters.
		/// </summary>
		static global::System.ReadOnlySpan<byte> GetSpan_ID() => new byte[1 + 3] { 163, 64, 73, 68 };
		static global::System.ReadOnlySpan<byte> GetSpan_Name() => new byte[1 + 5] { 165, 64, 78, 97, 109, 101 };
		/// <summary>
		/// Name and Remaining both have five-byte keys, so Deserialize tells them apart only by
		/// their packed values in case 5.
		/// </summary>
		static global::System.ReadOnlySpan<byte> GetSpan_Remaining() => new byte[1 + 5] { 165, 64, 82, 101, 115, 116 };
		/// <summary>
		/// PriceNet shares key length 8 with Stock; both land in case 8 and differ only by their
		/// packed values.
		/// </summary>
		static global::System.ReadOnlySpan<byte> GetSpan_PriceNet() => new byte[1 + 8] { 168, 64, 86, 75, 110, 101, 116, 116, 111 };
    
        /// <summary>
        /// The header comes first because a MessagePack map header carries its entry count up
        /// front; the 5 must equal the number of key/value pairs written below, or a reader will
        /// misread whatever follows. Null strings are still written, as nil by the string
        /// formatter, so the entry count never varies.
        /// </summary>
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Stock.BpStockArticle value, global::MessagePack.MessagePackSerializerOptions options)
        {
            // The resolver is read once; each GetFormatterWithVerify call then fetches the string
            // formatter from it and throws if the resolver has none for the type.
            var formatterResolver = options.Resolver;
            writer.WriteMapHeader(5);
            // WriteRaw copies header and key bytes unchanged, with no string encoding at runtime;
            // the value must be written immediately after, because a map pairs each key with the
            // very next item.
            writer.WriteRaw(GetSpan_Stock());
            formatterResolver.GetFormatterWithVerify<global::System.String>().Serialize(ref writer, value.Stock, options);
            writer.WriteRaw(GetSpan_ID());
            formatterResolver.GetFormatterWithVerify<global::System.String>().Serialize(ref writer, value.ID, options);
            writer.WriteRaw(GetSpan_Name());
            formatterResolver.GetFormatterWithVerify<global::System.String>().Serialize(ref writer, value.Name, options);
            writer.WriteRaw(GetSpan_Remaining());
            formatterResolver.GetFormatterWithVerify<global::System.String>().Serialize(ref writer, value.Remaining, options);
            writer.WriteRaw(GetSpan_PriceNet());
            formatterResolver.GetFormatterWithVerify<global::System.String>().Serialize(ref writer, value.PriceNet, options);
        }
    
        /// <summary>
        /// Reads the map in any key order, assigning by key rather than by position, so a producer
        /// may order entries differently from Serialize.
        /// </summary>
        public global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Stock.BpStockArticle Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            // A nil where the map is expected throws InvalidOperationException, so this formatter
            // never returns null.
            if (reader.TryReadNil())
            {
                throw new global::System.InvalidOperationException("typecode is null, struct not supported");
            }
    
            // DepthStep raises the reader's depth and throws once it passes the maximum object
            // graph depth in the security options; the reader.Depth-- before the return lowers it
            // again, and the two must stay paired.
            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            // The entry count drives the loop; an empty map yields an object whose properties are
            // all null.
            var length = reader.ReadMapHeader();
            // Locals start as null, so a key absent from the input leaves its property null, and a
            // key that appears twice keeps its last value.
            var __Stock__ = default(global::System.String);
            var __ID__ = default(global::System.String);
            var __Name__ = default(global::System.String);
            var __Remaining__ = default(global::System.String);
            var __PriceNet__ = default(global::System.String);
    
            // Each iteration must consume exactly one key and one value; every path ends in a
            // value read or reader.Skip(), which keeps the reader positioned on the next key.
            for (int i = 0; i < length; i++)
            {
                // The key is read as raw bytes without building a string, so all matching below
                // works on bytes.
                var stringKey = global::MessagePack.Internal.CodeGenHelpers.ReadStringSpan(ref reader);
                // Switching on length first means a key is only compared with known keys of the
                // same size; any length not listed falls to default.
                switch (stringKey.Length)
                {
                    default:
                    // FAIL is the shared exit for unknown keys: Skip discards the value that
                    // follows the key, so an unrecognised entry is ignored instead of failing the
                    // read.
                    FAIL:
                        reader.Skip();
                        continue;
                    case 3:
                        // GetKey packs up to eight key bytes into one ulong, so a three-byte key
                        // is checked with a single numeric compare.
                        switch (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey))
                        {
                            // Matches the ID key and jumps to the label that reads ID; any other
                            // three-byte key goes to FAIL.
                            case 4475200UL:
                                goto L1;
                            default:
                                goto FAIL;
                        }
    
                    case 5:
                        switch (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey))
                        {
                            // Two known five-byte keys: the first case leads to Name, the second
                            // to Remaining.
                            case 435626790464UL:
                                goto L2;
                            case 500152226368UL:
                                goto L3;
                            default:
                                goto FAIL;
                        }
    
                    case 8:
                        switch (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey))
                        {
                            // The first case leads to Stock, the second to PriceNet; both keys are
                            // exactly eight bytes, so one packed value covers each whole key.
                            case 7236828804011082304UL:
                                goto L0;
                            case 8031172014499386944UL:
                                goto L4;
                            default:
                                goto FAIL;
                        }
    
                }
    
                // Each label reads the value for its key through the resolver, and continue ends
                // the iteration; without it, control would fall into the next label and read a
                // second value for the same key.
                L0:
                __Stock__ = formatterResolver.GetFormatterWithVerify<global::System.String>().Deserialize(ref reader, options);
                continue;
    
                L1:
                __ID__ = formatterResolver.GetFormatterWithVerify<global::System.String>().Deserialize(ref reader, options);
                continue;
    
                L2:
                __Name__ = formatterResolver.GetFormatterWithVerify<global::System.String>().Deserialize(ref reader, options);
                continue;
    
                L3:
                __Remaining__ = formatterResolver.GetFormatterWithVerify<global::System.String>().Deserialize(ref reader, options);
                continue;
    
                L4:
                __PriceNet__ = formatterResolver.GetFormatterWithVerify<global::System.String>().Deserialize(ref reader, options);
                continue;
    
            }
    
            // The object is created with its parameterless constructor only after every entry is
            // read, so each setter receives the final value once.
            var ____result = new global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Stock.BpStockArticle();
            ____result.Stock = __Stock__;
            ____result.ID = __ID__;
            ____result.Name = __Name__;
            ____result.Remaining = __Remaining__;
            ____result.PriceNet = __PriceNet__;
            reader.Depth--;
            return ____result;
        }
    }
}

namespace MessagePack.Formatters.Plugins.Spaghetti.GoinPlaces.BpConnect.GET.Stock
{
    /// <summary>
    /// Wraps the stock-article array in a one-entry map; the array itself is written and read by
    /// the formatter the resolver supplies for BpStockArticle[].
    /// </summary>
    public sealed class BpStockArticleListFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Stock.BpStockArticleList>
    {
		/// <summary>
		/// These bytes are identical to the key used by every list formatter here and by
		/// BpProcess's Articles, which is why the same packed value appears in each of their case 8
		/// branches.
		/// </summary>
		static global::System.ReadOnlySpan<byte> GetSpan_StockArticles() => new byte[1 + 8] { 168, 99, 104, 105, 108, 100, 114, 101, 110 };
    
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Stock.BpStockArticleList value, global::MessagePack.MessagePackSerializerOptions options)
        {
            var formatterResolver = options.Resolver;
            // A count of 1 matches the single key/value pair written below.
            writer.WriteMapHeader(1);
            writer.WriteRaw(GetSpan_StockArticles());
            // A null StockArticles array is handed to the array formatter as is; the map still
            // holds its one entry.
            formatterResolver.GetFormatterWithVerify<global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Stock.BpStockArticle[]>().Serialize(ref writer, value.StockArticles, options);
        }
    
        public global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Stock.BpStockArticleList Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                throw new global::System.InvalidOperationException("typecode is null, struct not supported");
            }
    
            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            // A map missing this key, or with zero entries, yields a list whose StockArticles is
            // null rather than an empty array.
            var length = reader.ReadMapHeader();
            var __StockArticles__ = default(global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Stock.BpStockArticle[]);
    
            for (int i = 0; i < length; i++)
            {
                var stringKey = global::MessagePack.Internal.CodeGenHelpers.ReadStringSpan(ref reader);
                switch (stringKey.Length)
                {
                    default:
                    FAIL:
                        reader.Skip();
                        continue;
                    case 8:
                        switch (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey))
                        {
                            // Only one eight-byte key is known; every other key, of any length, is
                            // skipped together with its value.
                            case 7954890092460992611UL:
                                goto L0;
                            default:
                                goto FAIL;
                        }
    
                }
    
                // The array formatter consumes the whole array, header and items, as this entry's
                // single value.
                L0:
                __StockArticles__ = formatterResolver.GetFormatterWithVerify<global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Stock.BpStockArticle[]>().Deserialize(ref reader, options);
                continue;
    
            }
    
            // The array reference read above is assigned directly.
            var ____result = new global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Stock.BpStockArticleList();
            ____result.StockArticles = __StockArticles__;
            reader.Depth--;
            return ____result;
        }
    }
}

namespace MessagePack.Formatters.Plugins.Spaghetti.GoinPlaces.BpConnect.GET.RegisteredArticles
{
    /// <summary>
    /// Same wire layout as BpStockArticleFormatter without the Remaining entry. The four keys have
    /// the same bytes as that formatter's Stock, ID, Name and PriceNet keys, so each formatter can
    /// read the other's shared fields and skips the rest.
    /// </summary>
    public sealed class BpRegisteredArticleFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Plugins.Spaghetti.GalreVik.BpConnect.GET.RegisteredArticles.BpRegisteredArticle>
    {
		/// <summary>
		/// Bestand is written under the key bytes BpStockArticleFormatter uses for Stock; the
		/// property name itself never appears on the wire.
		/// </summary>
		static global::System.ReadOnlySpan<byte> GetSpan_Bestand() => new byte[1 + 8] { 168, 64, 66, 101, 115, 116, 97, 110, 100 };
		static global::System.ReadOnlySpan<byte> GetSpan_ID() => new byte[1 + 3] { 163, 64, 73, 68 };
		/// <summary>
		/// ArticleName is written under the same key bytes as Name in the other article formatters.
		/// </summary>
		static global::System.ReadOnlySpan<byte> GetSpan_ArticleName() => new byte[1 + 5] { 165, 64, 78, 97, 109, 101 };
		static global::System.ReadOnlySpan<byte> GetSpan_PriceNet() => new byte[1 + 8] { 168, 64, 86, 75, 110, 101, 116, 116, 111 };
    
        /// <summary>
        /// Four pairs follow, matching WriteMapHeader(4); adding a property means raising the count
        /// and adding a case with its packed key in Deserialize.
        /// </summary>
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::Plugins.Spaghetti.GalreVik.BpConnect.GET.RegisteredArticles.BpRegisteredArticle value, global::MessagePack.MessagePackSerializerOptions options)
        {
            var formatterResolver = options.Resolver;
            writer.WriteMapHeader(4);
            writer.WriteRaw(GetSpan_Bestand());
            formatterResolver.GetFormatterWithVerify<global::System.String>().Serialize(ref writer, value.Bestand, options);
            writer.WriteRaw(GetSpan_ID());
            formatterResolver.GetFormatterWithVerify<global::System.String>().Serialize(ref writer, value.ID, options);
            writer.WriteRaw(GetSpan_ArticleName());
            formatterResolver.GetFormatterWithVerify<global::System.String>().Serialize(ref writer, value.ArticleName, options);
            writer.WriteRaw(GetSpan_PriceNet());
            formatterResolver.GetFormatterWithVerify<global::System.String>().Serialize(ref writer, value.PriceNet, options);
        }
    
        /// <summary>
        /// Matches keys like BpStockArticleFormatter.Deserialize but without the Remaining branch,
        /// so a Remaining entry in the input is skipped.
        /// </summary>
        public global::Plugins.Spaghetti.GalreVik.BpConnect.GET.RegisteredArticles.BpRegisteredArticle Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                throw new global::System.InvalidOperationException("typecode is null, struct not supported");
            }
    
            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadMapHeader();
            var __Bestand__ = default(global::System.String);
            var __ID__ = default(global::System.String);
            var __ArticleName__ = default(global::System.String);
            var __PriceNet__ = default(global::System.String);
    
            for (int i = 0; i < length; i++)
            {
                var stringKey = global::MessagePack.Internal.CodeGenHelpers.ReadStringSpan(ref reader);
                switch (stringKey.Length)
                {
                    default:
                    FAIL:
                        reader.Skip();
                        continue;
                    case 3:
                        switch (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey))
                        {
                            case 4475200UL:
                                goto L1;
                            default:
                                goto FAIL;
                        }
    
                    // Only one five-byte key is known here; the Remaining key that
                    // BpStockArticleFormatter accepts goes to FAIL and its value is skipped.
                    case 5:
                        switch (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey))
                        {
                            case 435626790464UL:
                                goto L2;
                            default:
                                goto FAIL;
                        }
    
                    case 8:
                        switch (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey))
                        {
                            // The labels follow Serialize's write order: L0 is Bestand, L1 ID, L2
                            // ArticleName, L3 PriceNet.
                            case 7236828804011082304UL:
                                goto L0;
                            case 8031172014499386944UL:
                                goto L3;
                            default:
                                goto FAIL;
                        }
    
                }
    
                // Each label consumes exactly one string value; nil on the wire decodes to null.
                L0:
                __Bestand__ = formatterResolver.GetFormatterWithVerify<global::System.String>().Deserialize(ref reader, options);
                continue;
    
                L1:
                __ID__ = formatterResolver.GetFormatterWithVerify<global::System.String>().Deserialize(ref reader, options);
                continue;
    
                L2:
                __ArticleName__ = formatterResolver.GetFormatterWithVerify<global::System.String>().Deserialize(ref reader, options);
                continue;
    
                L3:
                __PriceNet__ = formatterResolver.GetFormatterWithVerify<global::System.String>().Deserialize(ref reader, options);
                continue;
    
            }
    
            // A key present with a nil value leaves its property null, exactly like an absent key.
            var ____result = new global::Plugins.Spaghetti.GalreVik.BpConnect.GET.RegisteredArticles.BpRegisteredArticle();
            ____result.Bestand = __Bestand__;
            ____result.ID = __ID__;
            ____result.ArticleName = __ArticleName__;
            ____result.PriceNet = __PriceNet__;
            reader.Depth--;
            return ____result;
        }
    }
}

namespace MessagePack.Formatters.Plugins.Spaghetti.GoinPlaces.BpConnect.GET.RegisteredArticles
{
    /// <summary>
    /// A one-entry wrapper around BpRegisteredArticle[] that writes the same key bytes as the other
    /// list formatters, so list maps of different kinds differ on the wire only in their elements.
    /// </summary>
    public sealed class BpRegisteredArticleListFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Plugins.Spaghetti.GalreVik.BpConnect.GET.RegisteredArticles.BpRegisteredArticleList>
    {
		static global::System.ReadOnlySpan<byte> GetSpan_RegisteredArticles() => new byte[1 + 8] { 168, 99, 104, 105, 108, 100, 114, 101, 110 };
    
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::Plugins.Spaghetti.GalreVik.BpConnect.GET.RegisteredArticles.BpRegisteredArticleList value, global::MessagePack.MessagePackSerializerOptions options)
        {
            var formatterResolver = options.Resolver;
            writer.WriteMapHeader(1);
            writer.WriteRaw(GetSpan_RegisteredArticles());
            // The resolver must supply a formatter for BpRegisteredArticle[], or
            // GetFormatterWithVerify throws before anything after the key is written.
            formatterResolver.GetFormatterWithVerify<global::Plugins.Spaghetti.GalreVik.BpConnect.GET.RegisteredArticles.BpRegisteredArticle[]>().Serialize(ref writer, value.RegisteredArticles, options);
        }
    
        public global::Plugins.Spaghetti.GalreVik.BpConnect.GET.RegisteredArticles.BpRegisteredArticleList Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                throw new global::System.InvalidOperationException("typecode is null, struct not supported");
            }
    
            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            // length counts key/value pairs in this map, not the array's items; those are counted
            // by the array's own header.
            var length = reader.ReadMapHeader();
            var __RegisteredArticles__ = default(global::Plugins.Spaghetti.GalreVik.BpConnect.GET.RegisteredArticles.BpRegisteredArticle[]);
    
            for (int i = 0; i < length; i++)
            {
                var stringKey = global::MessagePack.Internal.CodeGenHelpers.ReadStringSpan(ref reader);
                switch (stringKey.Length)
                {
                    default:
                    FAIL:
                        reader.Skip();
                        continue;
                    case 8:
                        switch (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey))
                        {
                            // The only known key; its packed value is the same as in the other
                            // list formatters because the key bytes are the same.
                            case 7954890092460992611UL:
                                goto L0;
                            default:
                                goto FAIL;
                        }
    
                }
    
                L0:
                __RegisteredArticles__ = formatterResolver.GetFormatterWithVerify<global::Plugins.Spaghetti.GalreVik.BpConnect.GET.RegisteredArticles.BpRegisteredArticle[]>().Deserialize(ref reader, options);
                continue;
    
            }
    
            // RegisteredArticles stays null when the key was missing.
            var ____result = new global::Plugins.Spaghetti.GalreVik.BpConnect.GET.RegisteredArticles.BpRegisteredArticleList();
            ____result.RegisteredArticles = __RegisteredArticles__;
            reader.Depth--;
            return ____result;
        }
    }
}

namespace MessagePack.Formatters.Plugins.Spaghetti.GoinPlaces.BpConnect.GET.Process
{
    /// <summary>
    /// Maps a BpProcess to six entries: five strings followed by a nested array of
    /// BpProcessArticle. The keys have lengths 7, 8, 9 and 12, so the longer ones need more than
    /// one packed compare in Deserialize.
    /// </summary>
    public sealed class BpProcessFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Process.BpProcess>
    {
		/// <summary>
		/// Nine key bytes after the header, one more than GetKey packs into a single ulong, so
		/// Deserialize checks the ninth byte separately.
		/// </summary>
		static global::System.ReadOnlySpan<byte> GetSpan_EventID() => new byte[1 + 9] { 169, 64, 69, 118, 101, 110, 116, 95, 73, 68 };
		static global::System.ReadOnlySpan<byte> GetSpan_ProcessDate() => new byte[1 + 9] { 169, 64, 86, 71, 95, 68, 97, 116, 117, 109 };
		static global::System.ReadOnlySpan<byte> GetSpan_ProcessName() => new byte[1 + 8] { 168, 64, 86, 71, 95, 78, 97, 109, 101 };
		static global::System.ReadOnlySpan<byte> GetSpan_ProcessType() => new byte[1 + 7] { 167, 64, 86, 71, 95, 84, 121, 112 };
		/// <summary>
		/// Twelve key bytes; Deserialize compares this key as a whole span, reusing this helper
		/// with the header byte sliced off.
		/// </summary>
		static global::System.ReadOnlySpan<byte> GetSpan_VariantIndex() => new byte[1 + 12] { 172, 64, 86, 71, 95, 86, 97, 114, 105, 97, 110, 116, 101 };
		/// <summary>
		/// Same bytes as the list formatters' key, so Articles is matched in case 8 by the same
		/// packed value they use.
		/// </summary>
		static global::System.ReadOnlySpan<byte> GetSpan_Articles() => new byte[1 + 8] { 168, 99, 104, 105, 108, 100, 114, 101, 110 };
    
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Process.BpProcess value, global::MessagePack.MessagePackSerializerOptions options)
        {
            var formatterResolver = options.Resolver;
            // Six entries: the five strings in the order below, then the Articles array; the count
            // must track any entry added or removed.
            writer.WriteMapHeader(6);
            writer.WriteRaw(GetSpan_EventID());
            formatterResolver.GetFormatterWithVerify<global::System.String>().Serialize(ref writer, value.EventID, options);
            writer.WriteRaw(GetSpan_ProcessDate());
            formatterResolver.GetFormatterWithVerify<global::System.String>().Serialize(ref writer, value.ProcessDate, options);
            writer.WriteRaw(GetSpan_ProcessName());
            formatterResolver.GetFormatterWithVerify<global::System.String>().Serialize(ref writer, value.ProcessName, options);
            writer.WriteRaw(GetSpan_ProcessType());
            formatterResolver.GetFormatterWithVerify<global::System.String>().Serialize(ref writer, value.ProcessType, options);
            writer.WriteRaw(GetSpan_VariantIndex());
            formatterResolver.GetFormatterWithVerify<global::System.String>().Serialize(ref writer, value.VariantIndex, options);
            writer.WriteRaw(GetSpan_Articles());
            // Articles goes through the resolver's BpProcessArticle[] formatter, nesting an array
            // inside this entry.
            formatterResolver.GetFormatterWithVerify<global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Process.BpProcessArticle[]>().Serialize(ref writer, value.Articles, options);
        }
    
        /// <summary>
        /// The label numbers here do not follow Serialize's write order: L4 reads Articles and L5
        /// reads VariantIndex, so identify each case's property by the label body, not its number.
        /// </summary>
        public global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Process.BpProcess Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                throw new global::System.InvalidOperationException("typecode is null, struct not supported");
            }
    
            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadMapHeader();
            var __EventID__ = default(global::System.String);
            var __ProcessDate__ = default(global::System.String);
            var __ProcessName__ = default(global::System.String);
            var __ProcessType__ = default(global::System.String);
            var __VariantIndex__ = default(global::System.String);
            // Articles stays null if its key is missing, just as the strings do.
            var __Articles__ = default(global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Process.BpProcessArticle[]);
    
            for (int i = 0; i < length; i++)
            {
                var stringKey = global::MessagePack.Internal.CodeGenHelpers.ReadStringSpan(ref reader);
                switch (stringKey.Length)
                {
                    default:
                    FAIL:
                        reader.Skip();
                        continue;
                    case 7:
                        switch (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey))
                        {
                            // The only seven-byte key; it leads to ProcessType.
                            case 31658600674317888UL:
                                goto L3;
                            default:
                                goto FAIL;
                        }
    
                    case 8:
                        switch (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey))
                        {
                            // The first case leads to ProcessName, the second to Articles; the
                            // Articles value is the same number the list formatters match.
                            case 7308604759526037056UL:
                                goto L2;
                            case 7954890092460992611UL:
                                goto L4;
                            default:
                                goto FAIL;
                        }
    
                    case 9:
                        // For nine-byte keys, GetKey packs the first eight bytes and advances
                        // stringKey past them, leaving one byte. Each case checks that remaining
                        // byte before jumping, so a key that shares the first eight bytes but
                        // differs in the ninth goes to FAIL.
                        switch (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey))
                        {
                            case 5287072505053726016UL:
                                // 68 is the last byte of GetSpan_EventID's key; only a match
                                // reaches L0, which reads EventID.
                                if (stringKey[0] != 68) goto FAIL;
                                goto L0;
                            case 8463496546020185664UL:
                                // 109 is the last byte of GetSpan_ProcessDate's key; a match
                                // reaches L1, which reads ProcessDate.
                                if (stringKey[0] != 109) goto FAIL;
                                goto L1;
                            default:
                                goto FAIL;
                        }
    
                    // No known key has length 10 or 11, so these cases skip the entry just as
                    // default does.
                    case 10:
                        goto FAIL;
                    case 11:
                        goto FAIL;
                    case 12:
                        // Slice(1) drops the header byte so that all twelve key bytes are compared
                        // with SequenceEqual; a whole-span compare here takes the place of the
                        // packed-number check used for shorter keys.
                        if (!global::System.MemoryExtensions.SequenceEqual(stringKey, GetSpan_VariantIndex().Slice(1))) goto FAIL;
                        goto L5;
                }
    
                // Each label decodes exactly one value for its key and continues to the next
                // entry.
                L0:
                __EventID__ = formatterResolver.GetFormatterWithVerify<global::System.String>().Deserialize(ref reader, options);
                continue;
    
                L1:
                __ProcessDate__ = formatterResolver.GetFormatterWithVerify<global::System.String>().Deserialize(ref reader, options);
                continue;
    
                L2:
                __ProcessName__ = formatterResolver.GetFormatterWithVerify<global::System.String>().Deserialize(ref reader, options);
                continue;
    
                L3:
                __ProcessType__ = formatterResolver.GetFormatterWithVerify<global::System.String>().Deserialize(ref reader, options);
                continue;
    
                // The array value holds one nested map per article; when the resolver supplies
                // BpProcessArticleFormatter for the elements, each element's DepthStep nests one
                // level below this map's.
                L4:
                __Articles__ = formatterResolver.GetFormatterWithVerify<global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Process.BpProcessArticle[]>().Deserialize(ref reader, options);
                continue;
    
                L5:
                __VariantIndex__ = formatterResolver.GetFormatterWithVerify<global::System.String>().Deserialize(ref reader, options);
                continue;
    
            }
    
            // Properties are assigned after the loop, with the Articles array reference taken as
            // the array formatter returned it.
            var ____result = new global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Process.BpProcess();
            ____result.EventID = __EventID__;
            ____result.ProcessDate = __ProcessDate__;
            ____result.ProcessName = __ProcessName__;
            ____result.ProcessType = __ProcessType__;
            ____result.VariantIndex = __VariantIndex__;
            ____result.Articles = __Articles__;
            reader.Depth--;
            return ____result;
        }
    }
}

namespace MessagePack.Formatters.Plugins.Spaghetti.GoinPlaces.BpConnect.GET.Process
{
    /// <summary>
    /// Maps a BpProcessArticle to six string entries; its keys overlap BpStockArticleFormatter's in
    /// Stock, ID, Name and Remaining, with Count and UUID added and PriceNet absent.
    /// </summary>
    public sealed class BpProcessArticleFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Process.BpProcessArticle>
    {
		/// <summary>
		/// Seven key bytes; Deserialize matches this key in case 7.
		/// </summary>
		static global::System.ReadOnlySpan<byte> GetSpan_Count() => new byte[1 + 7] { 167, 64, 65, 110, 122, 97, 104, 108 };
		static global::System.ReadOnlySpan<byte> GetSpan_Stock() => new byte[1 + 8] { 168, 64, 66, 101, 115, 116, 97, 110, 100 };
		static global::System.ReadOnlySpan<byte> GetSpan_ID() => new byte[1 + 3] { 163, 64, 73, 68 };
		static global::System.ReadOnlySpan<byte> GetSpan_Name() => new byte[1 + 5] { 165, 64, 78, 97, 109, 101 };
		static global::System.ReadOnlySpan<byte> GetSpan_Remaining() => new byte[1 + 5] { 165, 64, 82, 101, 115, 116 };
		/// <summary>
		/// A third five-byte key, so case 5 in Deserialize chooses among three packed values.
		/// </summary>
		static global::System.ReadOnlySpan<byte> GetSpan_UUID() => new byte[1 + 5] { 165, 64, 85, 85, 73, 68 };
    
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Process.BpProcessArticle value, global::MessagePack.MessagePackSerializerOptions options)
        {
            var formatterResolver = options.Resolver;
            // A count of 6 equals the six pairs written below.
            writer.WriteMapHeader(6);
            writer.WriteRaw(GetSpan_Count());
            formatterResolver.GetFormatterWithVerify<global::System.String>().Serialize(ref writer, value.Count, options);
            writer.WriteRaw(GetSpan_Stock());
            formatterResolver.GetFormatterWithVerify<global::System.String>().Serialize(ref writer, value.Stock, options);
            writer.WriteRaw(GetSpan_ID());
            formatterResolver.GetFormatterWithVerify<global::System.String>().Serialize(ref writer, value.ID, options);
            writer.WriteRaw(GetSpan_Name());
            formatterResolver.GetFormatterWithVerify<global::System.String>().Serialize(ref writer, value.Name, options);
            writer.WriteRaw(GetSpan_Remaining());
            formatterResolver.GetFormatterWithVerify<global::System.String>().Serialize(ref writer, value.Remaining, options);
            writer.WriteRaw(GetSpan_UUID());
            formatterResolver.GetFormatterWithVerify<global::System.String>().Serialize(ref writer, value.UUID, options);
        }
    
        /// <summary>
        /// Keys may arrive in any order; unknown ones, including the PriceNet key of a
        /// stock-article map, are skipped with their values.
        /// </summary>
        public global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Process.BpProcessArticle Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                throw new global::System.InvalidOperationException("typecode is null, struct not supported");
            }
    
            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadMapHeader();
            var __Count__ = default(global::System.String);
            var __Stock__ = default(global::System.String);
            var __ID__ = default(global::System.String);
            var __Name__ = default(global::System.String);
            var __Remaining__ = default(global::System.String);
            var __UUID__ = default(global::System.String);
    
            for (int i = 0; i < length; i++)
            {
                var stringKey = global::MessagePack.Internal.CodeGenHelpers.ReadStringSpan(ref reader);
                switch (stringKey.Length)
                {
                    default:
                    FAIL:
                        reader.Skip();
                        continue;
                    case 3:
                        switch (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey))
                        {
                            case 4475200UL:
                                goto L2;
                            default:
                                goto FAIL;
                        }
    
                    // Lengths 4 and 6 have no key in this type, so these cases skip the entry as
                    // default does.
                    case 4:
                        goto FAIL;
                    case 5:
                        switch (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey))
                        {
                            // These cases lead to Name, Remaining and UUID in that order; the
                            // first two are the same numbers BpStockArticleFormatter uses because
                            // their key bytes match.
                            case 435626790464UL:
                                goto L3;
                            case 500152226368UL:
                                goto L4;
                            case 293288105280UL:
                                goto L5;
                            default:
                                goto FAIL;
                        }
    
                    case 6:
                        goto FAIL;
                    case 7:
                        switch (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey))
                        {
                            // Matches the Count key only.
                            case 30514065359913280UL:
                                goto L0;
                            default:
                                goto FAIL;
                        }
    
                    case 8:
                        switch (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey))
                        {
                            // Only Stock is eight bytes here, so the PriceNet key accepted by
                            // BpStockArticleFormatter goes to FAIL.
                            case 7236828804011082304UL:
                                goto L1;
                            default:
                                goto FAIL;
                        }
    
                }
    
                // Count is read as a string like every other field; a value encoded as neither a
                // string nor nil makes the string formatter throw.
                L0:
                __Count__ = formatterResolver.GetFormatterWithVerify<global::System.String>().Deserialize(ref reader, options);
                continue;
    
                L1:
                __Stock__ = formatterResolver.GetFormatterWithVerify<global::System.String>().Deserialize(ref reader, options);
                continue;
    
                L2:
                __ID__ = formatterResolver.GetFormatterWithVerify<global::System.String>().Deserialize(ref reader, options);
                continue;
    
                L3:
                __Name__ = formatterResolver.GetFormatterWithVerify<global::System.String>().Deserialize(ref reader, options);
                continue;
    
                L4:
                __Remaining__ = formatterResolver.GetFormatterWithVerify<global::System.String>().Deserialize(ref reader, options);
                continue;
    
                L5:
                __UUID__ = formatterResolver.GetFormatterWithVerify<global::System.String>().Deserialize(ref reader, options);
                continue;
    
            }
    
            // The six properties are set from the locals, with null for any key not seen.
            var ____result = new global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Process.BpProcessArticle();
            ____result.Count = __Count__;
            ____result.Stock = __Stock__;
            ____result.ID = __ID__;
            ____result.Name = __Name__;
            ____result.Remaining = __Remaining__;
            ____result.UUID = __UUID__;
            reader.Depth--;
            return ____result;
        }
    }
}

namespace MessagePack.Formatters.Plugins.Spaghetti.GoinPlaces.BpConnect.GET.Process
{
    /// <summary>
    /// A one-entry wrapper around BpProcess[], and the deepest structure here, since each process
    /// holds its own array of process articles.
    /// </summary>
    public sealed class BpProcessListFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Process.BpProcessList>
    {
		static global::System.ReadOnlySpan<byte> GetSpan_Processes() => new byte[1 + 8] { 168, 99, 104, 105, 108, 100, 114, 101, 110 };
    
        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Process.BpProcessList value, global::MessagePack.MessagePackSerializerOptions options)
        {
            var formatterResolver = options.Resolver;
            writer.WriteMapHeader(1);
            writer.WriteRaw(GetSpan_Processes());
            // The resolver's BpProcess[] formatter writes every process, each carrying its own
            // nested article array.
            formatterResolver.GetFormatterWithVerify<global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Process.BpProcess[]>().Serialize(ref writer, value.Processes, options);
        }
    
        public global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Process.BpProcessList Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                throw new global::System.InvalidOperationException("typecode is null, struct not supported");
            }
    
            // This DepthStep counts the list map; each nested map read by a formatter that also
            // calls DepthStep adds one further level beneath it.
            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadMapHeader();
            var __Processes__ = default(global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Process.BpProcess[]);
    
            for (int i = 0; i < length; i++)
            {
                var stringKey = global::MessagePack.Internal.CodeGenHelpers.ReadStringSpan(ref reader);
                switch (stringKey.Length)
                {
                    default:
                    FAIL:
                        reader.Skip();
                        continue;
                    case 8:
                        switch (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey))
                        {
                            // The one known key; any other key, whatever its length, is skipped
                            // with its value.
                            case 7954890092460992611UL:
                                goto L0;
                            default:
                                goto FAIL;
                        }
    
                }
    
                L0:
                __Processes__ = formatterResolver.GetFormatterWithVerify<global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Process.BpProcess[]>().Deserialize(ref reader, options);
                continue;
    
            }
    
            // A missing key leaves Processes null, not an empty array.
            var ____result = new global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Process.BpProcessList();
            ____result.Processes = __Processes__;
            // Lowers the depth raised by DepthStep before the list is returned.
            reader.Depth--;
            return ____result;
        }
    }
}
