/*
 * Stores a booth colourable's colour as a hex string. A null colourable leaves ColorHexInfo null,
 * and the parameterless constructor lets MessagePack build instances on read.
 */
using MelnoRex.StandDesigner.Model.Mono;
using Model.Behaviour.Colorables;
using JetBrains.Annotations;
using MessagePack;
#pragma warning disable 0618


namespace Systems.Persistence.MessagePacks {
    [MessagePackObject]
    public class BoothColorableMessagePack {
        [Key(0)] public string ColorHexInfo;

        [UsedImplicitly]
        public BoothColorableMessagePack() { }

        public BoothColorableMessagePack(Colorable colorable) {
            if (colorable != null) {
                ColorHexInfo = colorable.ColorHEX();
            }
        }
    }
}
