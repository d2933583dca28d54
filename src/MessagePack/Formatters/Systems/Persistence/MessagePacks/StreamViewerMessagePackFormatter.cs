/*
 * Converts a StreamViewerMessagePack to and from a four-element MessagePack array holding a saved
 * stream URL, a chroma key Color and two floats for the chroma key cut-off and smoothing. The
 * string and the Color go through resolver formatters; the two floats are written and read
 * directly.
 */
using Systems.Persistence.MessagePacks;
using MessagePack;
using MessagePack.Formatters;
using UnityEngine;
using MessagePack.Resolvers;

namespace MessagePack.Formatters.Systems.Persistence.MessagePacks
{
    public sealed class StreamViewerMessagePackFormatter : IMessagePackFormatter<global::Systems.Persistence.MessagePacks.StreamViewerMessagePack>
    {
        public void Serialize(ref MessagePackWriter writer, global::Systems.Persistence.MessagePacks.StreamViewerMessagePack value, MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }
            
            IFormatterResolver formatterResolver = options.Resolver;
            writer.WriteArrayHeader(4);
            // The layout is 0 URL, 1 Color, 2 cut-off, 3 smoothing. Cut-off and smoothing are both
            // floats, so exchanging their order would still read without error but would swap the
            // two settings.
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.SavedStreamURL, options);
            formatterResolver.GetFormatterWithVerify<Color>().Serialize(ref writer, value.SavedChromaKeyColor, options);
            writer.Write(value.SavedChromaKeyCutOff);
            writer.Write(value.SavedChromaKeySmoothing);
        }

        public global::Systems.Persistence.MessagePacks.StreamViewerMessagePack Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }
            
            options.Security.DepthStep(ref reader);
            IFormatterResolver formatterResolver = options.Resolver;
            int rangeNum = reader.ReadArrayHeader();
            // Members at positions the data lacks keep the values this constructor gives them; a
            // two-element array, for example, leaves both floats unset.
            global::Systems.Persistence.MessagePacks.StreamViewerMessagePack result = new global::Systems.Persistence.MessagePacks.StreamViewerMessagePack();
            for (int i = 0; i < rangeNum; i++)
            {
                switch (i)
                {
                    case 0:
                        result.SavedStreamURL = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        continue;
                    case 1:
                        // The resolver must have a formatter registered for UnityEngine.Color;
                        // otherwise this call throws.
                        result.SavedChromaKeyColor = formatterResolver.GetFormatterWithVerify<Color>().Deserialize(ref reader, options);
                        continue;
                    case 2:
                        result.SavedChromaKeyCutOff = reader.ReadSingle();
                        continue;
                    case 3:
                        result.SavedChromaKeySmoothing = reader.ReadSingle();
                        continue;
                    default:
                        reader.Skip();
                        continue;
                }
            }

            reader.Depth--;
            return result;
        }
    }
}
