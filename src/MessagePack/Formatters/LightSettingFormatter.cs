/*
 * Writes a LightSetting as a five-element MessagePack array of three float intensities followed by
 * two on/off flags, and reads it back by position into the five-argument constructor. The element
 * order is the data layout. Deserialize reads index 0 as ambient intensity, 1 as fill, and so on,
 * so reordering the writes without reordering the switch mixes the fields up.
 */
using MessagePack;
using MessagePack.Formatters;
using System;
using System.Security;

namespace MessagePack.Formatters
{
    public sealed class LightSettingFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::LightSetting>
    {

        public void Serialize(ref MessagePack.MessagePackWriter writer, global::LightSetting value, MessagePackSerializerOptions options)
        {
            writer.WriteArrayHeader(5);
            writer.Write(value.AmbientLightIntensity);
            writer.Write(value.FillLightIntensity);
            writer.Write(value.KeyLightIntensity);
            writer.Write(value.FillLightIsOn);
            writer.Write(value.KeyLightIsOn);
        }

        public global::LightSetting Deserialize(ref MessagePack.MessagePackReader reader, MessagePackSerializerOptions options)
        {
            // LightSetting is built as a value, so a nil in the stream cannot be represented and
            // throws.
            if (reader.TryReadNil())
            {
                throw new global::System.InvalidOperationException("typecode is null, struct not supported");
            }

            // DepthStep raises the reader's nesting depth and throws past the options' maximum;
            // the matching Depth-- comes just before the return.
            options.Security.DepthStep(ref reader);
            var length = reader.ReadArrayHeader();
            var ambientLightIntensity = default(float);
            var fillLightIntensity = default(float);
            var keyLightIntensity = default(float);
            var fillLightIsOn = default(bool);
            var keyLightIsOn = default(bool);
            
            // Reading follows the stored array length. Indices past 4 are skipped, and a shorter
            // array leaves the missing fields at 0 or false.
            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        ambientLightIntensity = reader.ReadSingle();
                        continue;
                    case 1:
                        fillLightIntensity = reader.ReadSingle();
                        continue;
                    case 2:
                        keyLightIntensity = reader.ReadSingle();
                        continue;
                    case 3:
                        fillLightIsOn = reader.ReadBoolean();
                        continue;
                    case 4:
                        keyLightIsOn = reader.ReadBoolean();
                        continue;
                    default:
                        reader.Skip();
                        continue;
                }
            }
            
            var ____result = new global::LightSetting(ambientLightIntensity, fillLightIntensity, keyLightIntensity, fillLightIsOn, keyLightIsOn);
            reader.Depth--;
            return ____result;
        }
    }
}
