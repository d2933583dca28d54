/*
 * Wraps an array of BpUpdateProcess in a MessagePack map with a single entry. Serialize writes
 * that one key and hands the array to the resolver's array formatter. Deserialize reads only that
 * key, discards other entries, and leaves Processes null when the key is missing.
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
    public sealed class BpUpdateProcessListFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Plugins.Spaghetti.GalreVik.BpConnect.PUT.UpdateProcess.BpUpdateProcessList>
    {
        private static global::System.ReadOnlySpan<byte> GetSpan_Processes() => new byte[] { 167, 86, 111, 114, 103, 97, 110, 103 };

        public void Serialize(ref global::MessagePack.MessagePackWriter writer, global::Plugins.Spaghetti.GalreVik.BpConnect.PUT.UpdateProcess.BpUpdateProcessList value, global::MessagePack.MessagePackSerializerOptions options)
        {
            var formatterResolver = options.Resolver;
            // Exactly one key/value pair follows.
            writer.WriteMapHeader(1);
            writer.WriteRaw(GetSpan_Processes());
            // The array formatter writes each process through the formatter the resolver returns
            // for BpUpdateProcess, so this single entry can carry whole nested process and article
            // maps.
            formatterResolver.GetFormatterWithVerify<global::Plugins.Spaghetti.GalreVik.BpConnect.PUT.UpdateProcess.BpUpdateProcess[]>().Serialize(ref writer, value.Processes, options);
        }

        public global::Plugins.Spaghetti.GalreVik.BpConnect.PUT.UpdateProcess.BpUpdateProcessList Deserialize(ref global::MessagePack.MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            // A nil input throws an exception instead of yielding null.
            if (reader.TryReadNil())
            {
                throw new global::System.InvalidOperationException("typecode is null, struct not supported");
            }

            // Counts this map as one nesting level. Each process and each article inside it adds a
            // further level under the same limit.
            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadMapHeader();
            // Remains null if no matching key appears.
            var __Processes__ = default(global::Plugins.Spaghetti.GalreVik.BpConnect.PUT.UpdateProcess.BpUpdateProcess[]);

            for (int i = 0; i < length; i++)
            {
                // Only a key with a seven-byte payload can match.
                var stringKey = global::MessagePack.Internal.CodeGenHelpers.ReadStringSpan(ref reader);
                switch (stringKey.Length)
                {
                    case 7:
                        // Compares the packed key with one constant. A different seven-byte key
                        // breaks out and its value is skipped.
                        if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) != 29113287227633494UL)
                        {
                            break;
                        }

                        __Processes__ = formatterResolver.GetFormatterWithVerify<global::Plugins.Spaghetti.GalreVik.BpConnect.PUT.UpdateProcess.BpUpdateProcess[]>().Deserialize(ref reader, options);
                        continue;
                }

                // Keeps the loop aligned by discarding the value of an unmatched key.
                reader.Skip();
            }

            var ____result = new global::Plugins.Spaghetti.GalreVik.BpConnect.PUT.UpdateProcess.BpUpdateProcessList();
            ____result.Processes = __Processes__;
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
