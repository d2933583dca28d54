/*
 * Converts a RotatableMessagePack to and from a six-element MessagePack array: three float
 * rotation values, then three booleans for rotating around the parent on each axis. Every member
 * is a primitive written and read directly, so no resolver is consulted.
 */
using Systems.Persistence.MessagePacks;
using MessagePack;
using MessagePack.Formatters;

namespace MessagePack.Formatters.Systems.Persistence.MessagePacks
{
    public sealed class RotatableMessagePackFormatter : IMessagePackFormatter<global::Systems.Persistence.MessagePacks.RotatableMessagePack>
    {
        public void Serialize(ref MessagePackWriter writer, global::Systems.Persistence.MessagePacks.RotatableMessagePack value, MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }
            
            // The order is X, Y, Z rotation and then the X, Y, Z flags; cases 0 to 5 in
            // Deserialize read the same positions with matching types.
            writer.WriteArrayHeader(6);
            writer.Write(value.RotationX);
            writer.Write(value.RotationY);
            writer.Write(value.RotationZ);
            writer.Write(value.RotAroundParentX);
            writer.Write(value.RotAroundParentY);
            writer.Write(value.RotAroundParentZ);
        }

        public global::Systems.Persistence.MessagePacks.RotatableMessagePack Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }
            
            options.Security.DepthStep(ref reader);
            int rangeNum = reader.ReadArrayHeader();
            global::Systems.Persistence.MessagePacks.RotatableMessagePack result = new global::Systems.Persistence.MessagePacks.RotatableMessagePack();
            for (int i = 0; i < rangeNum; i++)
            {
                switch (i)
                {
                    case 0:
                        // A numeric token must be at this position; a boolean or nil here makes
                        // the read throw, which is how a reordered layout would show up.
                        result.RotationX = reader.ReadSingle();
                        continue;
                    case 1:
                        result.RotationY = reader.ReadSingle();
                        continue;
                    case 2:
                        result.RotationZ = reader.ReadSingle();
                        continue;
                    case 3:
                        // Cases 3 to 5 require boolean tokens; a stored array of only three
                        // elements leaves all three flags at their initial values.
                        result.RotAroundParentX = reader.ReadBoolean();
                        continue;
                    case 4:
                        result.RotAroundParentY = reader.ReadBoolean();
                        continue;
                    case 5:
                        result.RotAroundParentZ = reader.ReadBoolean();
                        continue;
                    default:
                        reader.Skip();
                        continue;
                }
            }

            reader.Depth--;
            return result;
        }
    }
}
