/*
 * Stores a Colorable's Color for MessagePack. The constructor reads the colour without a null
 * check, so the colourable passed in must not be null.
 */
using MessagePack;
using Model.Behaviour.Colorables;
using UnityEngine;
using JetBrains.Annotations;

#pragma warning disable 0618


namespace Systems.Persistence.MessagePacks {
    [MessagePackObject]
    public class ColorableMessagePack {
        [Key(0)]
        public Color Color;

        [UsedImplicitly]
        public ColorableMessagePack(){}

        public ColorableMessagePack(Colorable colorable) {
            Color = colorable.Color;
        }
    }
}
