/*
 * Saves a measurement line as its start and end points, read from a LineRenderer.
 */
using MessagePack;
using UnityEngine;
using JetBrains.Annotations;
using Logger = Plugins.Spaghetti.GalreVik.Util.Log.Log;


namespace Systems.Persistence.MessagePacks {
    [MessagePackObject]
    public class LineMessagePack {
        [Key(0)]
        public Vector3 start;
        [Key(1)]
        public Vector3 end;

        [UsedImplicitly]
        public LineMessagePack() {}

        public LineMessagePack(LineRenderer line) {
            // Only the first two positions are kept. The renderer needs at least two positions, or
            // indexing into the array throws.
            var posVectors = new Vector3[line.positionCount];
            line.GetPositions(posVectors);
            start = posVectors[0];
            end   = posVectors[1];
        }
    }
}
