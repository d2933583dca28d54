using System;
using MessagePack;

namespace Plugins.Spaghetti.GalreVik.Util.Serialization
{
    /// <summary>
    /// Writes and reads saved data (projects, presets, boxes) as MessagePack with the resolvers the program registers
    /// (Generated.MessagePackResolvers.RegisterGeneratedResolver sets them as the default options).
    /// Data that is not of the type fails with an InvalidOperationException, which the callers catch.
    /// </summary>
    public static class Serializer
    {
        public static byte[] Serialize<T>(T value)
        {
            try
            {
                return MessagePackSerializer.Serialize(value, MessagePackSerializer.DefaultOptions);
            }
            catch (MessagePackSerializationException e)
            {
                throw new InvalidOperationException(e.Message, e);
            }
        }

        public static T Deserialize<T>(byte[] data)
        {
            try
            {
                return MessagePackSerializer.Deserialize<T>(data, MessagePackSerializer.DefaultOptions);
            }
            catch (MessagePackSerializationException e)
            {
                throw new InvalidOperationException(e.Message, e);
            }
        }
    }
}
