#pragma warning disable 108
#pragma warning disable 162
#pragma warning disable 219
#pragma warning disable 414
#pragma warning disable 168

namespace MessagePack.Formatters.Model.Behaviour.TableUtilities
{
    using System;
    using System.Buffers;
    using MessagePack;

    public sealed class SpawnSeatsRectangular_SideFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Model.Behaviour.TableUtilities.SpawnSeatsRectangular.Side>
    {

        public void Serialize(ref MessagePackWriter writer, global::Model.Behaviour.TableUtilities.SpawnSeatsRectangular.Side value, global::MessagePack.MessagePackSerializerOptions options)
        {
            writer.Write((Int32)value);
        }

        public global::Model.Behaviour.TableUtilities.SpawnSeatsRectangular.Side Deserialize(ref MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            return (global::Model.Behaviour.TableUtilities.SpawnSeatsRectangular.Side)reader.ReadInt32();
        }
    }

}

#pragma warning restore 108
#pragma warning restore 162
#pragma warning restore 219
#pragma warning restore 414
#pragma warning restore 168
