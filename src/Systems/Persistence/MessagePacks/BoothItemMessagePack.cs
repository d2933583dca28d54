/*
 * Bundles the colour, video and texture state of one booth item, each read from the first matching
 * component on the item or its children.
 */
using Model.Behaviour.Colorables;
using JetBrains.Annotations;
using MelnoRex.StandDesigner.Model.Mono;
using MessagePack;
#pragma warning disable 0618


namespace Systems.Persistence.MessagePacks {
    [MessagePackObject]
    public class BoothItemMessagePack {
        [Key(0)]
        public BoothColorableMessagePack BoothColorableMessagePack;

        [Key(1)]
        public BoothVideoableMessagePack BoothVideoableMessagePack;
        
        [Key(2)]
        public BoothTextureableMessagePack BoothTextureableMessagePack;

        [UsedImplicitly]
        public BoothItemMessagePack() {        }

        public BoothItemMessagePack(BoothItem boothItem) {
            // GetComponentInChildren returns null when no such component exists. Each sub-pack
            // constructor then leaves its own field null, so all three sub-packs are still created
            // and are never null themselves.
            BoothColorableMessagePack = new BoothColorableMessagePack(boothItem.GetComponentInChildren<Colorable>());
            BoothVideoableMessagePack = new BoothVideoableMessagePack(boothItem.GetComponentInChildren<Videoable>());
            BoothTextureableMessagePack = new BoothTextureableMessagePack(boothItem.GetComponentInChildren<Textureable>());
        }
    }
}
