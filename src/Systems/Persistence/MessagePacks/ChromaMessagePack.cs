/*
 * Snapshot of a Chroma component's tiling, offset, key colour, threshold and smoothing, read
 * through its getters and stored under MessagePack keys 0 to 4.
 */
using MessagePack;
using Model.Behaviour;
using UnityEngine;
using JetBrains.Annotations;

#pragma warning disable 0618


namespace Systems.Persistence.MessagePacks {
    [MessagePackObject]
    public class ChromaMessagePack {
        [Key(0)]
        public Vector2 Tiling;
        [Key(1)]
        public Vector2 Offset;
        [Key(2)]
        public Color Color;
        [Key(3)]
        public float Threshold;
        [Key(4)]
        public float Smoothing;

        [UsedImplicitly]
        public ChromaMessagePack(){}

        public ChromaMessagePack(Chroma chroma) {
            // Tiling and offset are read as separate X and Y values and then combined into Vector2
            // values.
            Tiling = new Vector2(chroma.GetTilingX(), chroma.GetTilingY());
            Offset = new Vector2(chroma.GetOffsetX(), chroma.GetOffsetY());
            Color = chroma.GetColor();
            Threshold = chroma.GetThreshold();
            Smoothing = chroma.GetSmoothing();
        }
    }
}
