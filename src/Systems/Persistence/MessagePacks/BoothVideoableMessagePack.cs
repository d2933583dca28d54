/*
 * Stores a videoable's video URL for MessagePack. A null videoable leaves VideoURLInfo null, and
 * the parameterless constructor is used when reading.
 */
using MelnoRex.StandDesigner.Model.Mono;
using JetBrains.Annotations;
using MessagePack;
#pragma warning disable 0618


namespace Systems.Persistence.MessagePacks {
    [MessagePackObject]
    public class BoothVideoableMessagePack {
        [Key(0)] public string VideoURLInfo;

        [UsedImplicitly]
        public BoothVideoableMessagePack() { }

        public BoothVideoableMessagePack(Videoable videoable) {
            if (videoable != null) {
                VideoURLInfo = videoable.GetVideoURL();
            }
        }
    }
}
