/*
 * Serializes the Placeholder components under an item into a group keyed by the item's InstanceID,
 * with each entry holding the placeholder's scale and its textures as PNG bytes in Base64 text.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using Main.Galmeno.Application.Model.Behaviour;
using MessagePack;
using Model.Behaviour;
using UnityEngine;

namespace Systems.Persistence.MessagePacks
{
    [MessagePackObject]
    public class PlaceholderGroupMessagePack
    {
        [Key(0)] public int FileID;
        [Key(1)] public PlaceholderMessagePack[] PlaceholderMessagePacks;

        public PlaceholderGroupMessagePack() { }

        public PlaceholderGroupMessagePack(Item item)
        {
            this.FileID = item.InstanceID;
            // There is one entry per Placeholder found on the item or its active children, in
            // hierarchy order.
            this.PlaceholderMessagePacks = item.GetComponentsInChildren<Placeholder>().Select(p => new PlaceholderMessagePack(p)).ToArray();
        }
    }

    [MessagePackObject]
    public class PlaceholderMessagePack
    {
        [Key(0)] public Vector3 scale;
        /// <summary>
        /// Preallocated with six slots, and slots at or above GetTextureCount stay null.
        /// </summary>
        [Key(1)] public TextureData[] textures = new TextureData[6];

        [UsedImplicitly]
        public PlaceholderMessagePack() { }

        public PlaceholderMessagePack(Placeholder placeholder)
        {
            this.scale = placeholder.GetScale();
            for (int i = 0; i < placeholder.GetTextureCount(); i++)
            {
                textures[i] = new TextureData()
                {
                    Width = placeholder.GetTexture(i).width,
                    Height = placeholder.GetTexture(i).height,
                    Data = Convert.ToBase64String(placeholder.GetTexture(i).EncodeToPNG())
                };
            }
        }
    }
}
