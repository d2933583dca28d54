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

    public sealed class BpEventListFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Events.BpEventList>
    {

        // children
        private static global::System.ReadOnlySpan<byte> GetSpan_Events() { return new byte[8 + 1] { 168, 99, 104, 105, 108, 100, 114, 101, 110 }; }

        public void Serialize(ref MessagePackWriter writer, global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Events.BpEventList value, global::MessagePack.MessagePackSerializerOptions options)
        {
            var formatterResolver = options.Resolver;
            writer.WriteMapHeader(1);

            writer.WriteRaw(GetSpan_Events());
            formatterResolver.GetFormatterWithVerify<global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Events.BpEvent[]>().Serialize(ref writer, value.Events, options);
        }

        public global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Events.BpEventList Deserialize(ref MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                throw new global::System.InvalidOperationException("typecode is null, struct not supported");
            }

            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadMapHeader();
            var result = new global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Events.BpEventList();


            for (int i = 0; i < length; i++)
            {
                var stringKey = global::MessagePack.Internal.CodeGenHelpers.ReadStringSpan(ref reader);

                if (stringKey.Length == 8 && global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) == 7954890092460992611UL) // children
                {
                    result.Events = formatterResolver.GetFormatterWithVerify<global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Events.BpEvent[]>().Deserialize(ref reader, options);
                    continue;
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
