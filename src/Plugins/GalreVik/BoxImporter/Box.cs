/*
 * Holds one imported box as a MessagePack object with a file name, a JSON string, a name and
 * texture descriptors keyed by file name; the Key numbers fix each field's serialized slot.
 */
using MessagePack;
using Plugins.Spaghetti.GalreVik.MessagePacks;
using System.Collections.Generic;

namespace Plugins.GalreVik.BoxImporter
{
    [MessagePackObject]
    public class Box
    {
        [Key(0)]
        public string FileName;

        [Key(1)]
        public string Json;

        [Key(2)]
        public Dictionary<string, BinaryFileDescriptor> Textures = new Dictionary<string, BinaryFileDescriptor>();

        [Key(3)]
        public string Name;

        /// <summary>
        /// A texture whose file name is already present replaces the earlier entry instead of
        /// adding a second one.
        /// </summary>
        public void AddTexture(BinaryFileDescriptor textureFile)
        {
            Textures[textureFile.FileName] = textureFile;
        }

        public override string ToString()
        {
            return $"{FileName}, hasJson: {!string.IsNullOrEmpty(Json)}, {Textures.Count} Textures";
        }
    }
}
