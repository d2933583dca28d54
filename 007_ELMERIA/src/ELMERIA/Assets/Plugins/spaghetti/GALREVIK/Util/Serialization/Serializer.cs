using MessagePack;

namespace Plugins.Spaghetti.GalreVik.Util.Serialization
{
    /// <summary>
    /// Writes and reads saved data (projects, presets, boxes) as MessagePack with the resolvers the program registers
    /// (Generated.MessagePackResolvers.RegisterGeneratedResolver sets them as the default options).
    /// </summary>
    public static class Serializer
    {
        public static byte[] Serialize<T>(T value)
        {
            return MessagePackSerializer.Serialize(value, MessagePackSerializer.DefaultOptions);
        }

        public static T Deserialize<T>(byte[] data)
        {
            return MessagePackSerializer.Deserialize<T>(data, MessagePackSerializer.DefaultOptions);
        }
    }
}
