/*
 * Converts a Project to and from a three-element MessagePack array holding its event data, its
 * presets keyed by string and its Box scenes keyed by string. Unlike the setter-based formatters
 * beside it, Deserialize collects the three values into locals and builds the Project through its
 * constructor only after the whole array has been read.
 */
using Systems.Persistence.MessagePacks;
using MessagePack;
using MessagePack.Formatters;
using Plugins.GalreVik.BoxImporter;
using System.Collections.Generic;
using MessagePack.Resolvers;

namespace MessagePack.Formatters.Systems.Persistence.MessagePacks
{
    public sealed class ProjectFormatter : IMessagePackFormatter<global::Systems.Persistence.MessagePacks.Project>
    {
        public void Serialize(ref MessagePackWriter writer, global::Systems.Persistence.MessagePacks.Project value, MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }
            
            IFormatterResolver formatterResolver = options.Resolver;
            // Positions are 0 event, 1 presets and 2 box scenes, and the cases in Deserialize must
            // keep this order. Each preset in the dictionary is written by the Preset formatter
            // that the resolver returns.
            writer.WriteArrayHeader(3);
            formatterResolver.GetFormatterWithVerify<global::Systems.Persistence.MessagePacks.Event>().Serialize(ref writer, value.EventInformation, options);
            formatterResolver.GetFormatterWithVerify<Dictionary<string, global::Systems.Persistence.MessagePacks.Preset>>().Serialize(ref writer, value.Presets, options);
            formatterResolver.GetFormatterWithVerify<Dictionary<string, Box>>().Serialize(ref writer, value.BoxScenes, options);
        }

        public global::Systems.Persistence.MessagePacks.Project Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }
            
            options.Security.DepthStep(ref reader);
            IFormatterResolver formatterResolver = options.Resolver;
            int rangeNum = reader.ReadArrayHeader();
            // The locals start as null, so an array with fewer than three elements passes null for
            // each missing value; a two-element array, for example, gives a null box-scene
            // dictionary.
            global::Systems.Persistence.MessagePacks.Event ____eventInformation = null;
            Dictionary<string, global::Systems.Persistence.MessagePacks.Preset> ____presets = null;
            Dictionary<string, Box> ____boxScenes = null;
            for (int i = 0; i < rangeNum; i++)
            {
                switch (i)
                {
                    case 0:
                        ____eventInformation = formatterResolver.GetFormatterWithVerify<global::Systems.Persistence.MessagePacks.Event>().Deserialize(ref reader, options);
                        continue;
                    case 1:
                        ____presets = formatterResolver.GetFormatterWithVerify<Dictionary<string, global::Systems.Persistence.MessagePacks.Preset>>().Deserialize(ref reader, options);
                        continue;
                    case 2:
                        ____boxScenes = formatterResolver.GetFormatterWithVerify<Dictionary<string, Box>>().Deserialize(ref reader, options);
                        continue;
                    default:
                        reader.Skip();
                        continue;
                }
            }

            // Construction waits until after the loop because the values arrive one at a time and
            // the constructor needs all three.
            var ____result = new global::Systems.Persistence.MessagePacks.Project(____eventInformation, ____presets, ____boxScenes);
            reader.Depth--;
            return ____result;
        }
    }
    
}
