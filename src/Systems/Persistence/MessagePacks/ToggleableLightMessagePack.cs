/*
 * Saves whether a toggleable light's AffectedLight component is enabled as a single boolean under
 * key 0; the empty constructor is used by the deserializer.
 */
using JetBrains.Annotations;
using MessagePack;
using Model.Behaviour;

namespace Systems.Persistence.MessagePacks
{
    [MessagePackObject(false)]
    public class ToggleableLightMessagePack
    {
        [UsedImplicitly]
        public ToggleableLightMessagePack()
        {
        }

        public ToggleableLightMessagePack(ToggleableLight toggleable)
        {
            Enabled = toggleable.AffectedLight.enabled;
        }

        [Key(0)]
        public bool Enabled;
    }
}
