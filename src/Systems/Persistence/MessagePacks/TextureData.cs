/*
 * MessagePack texture record; integer keys 0 to 2 fix each field's position in stored data.
 */
using MessagePack;

namespace Systems.Persistence.MessagePacks
{
    [MessagePackObject(false)]
    public struct TextureData
    {
        [Key(0)]
        public int Width;
        [Key(1)]
        public int Height;
        [Key(2)]
        public string Data;
    }
}
