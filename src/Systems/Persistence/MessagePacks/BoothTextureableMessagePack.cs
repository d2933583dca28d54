/*
 * Stores a texturable's texture as raw bytes for MessagePack. A null texturable leaves
 * TextureBytesInfo null, and the parameterless constructor is used when reading.
 */
using MelnoRex.StandDesigner.Model.Mono;
using JetBrains.Annotations;
using MessagePack;
#pragma warning disable 0618


namespace Systems.Persistence.MessagePacks {
    [MessagePackObject]
    public class BoothTextureableMessagePack {
        [Key(0)] public byte[] TextureBytesInfo;

        [UsedImplicitly]
        public BoothTextureableMessagePack() { }

        public BoothTextureableMessagePack(Textureable textureable) {
            if (textureable != null) {
                TextureBytesInfo = textureable.TextureBytes();
            }
        }
    }
}
