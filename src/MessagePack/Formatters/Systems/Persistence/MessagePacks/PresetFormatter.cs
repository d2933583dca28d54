/*
 * Converts a Preset to and from a MessagePack array of 21 elements in which each member is
 * identified by its position, not its name, so the order of the Serialize calls is the stored
 * layout. Serialize writes nil for a null preset; otherwise it writes the header and then each
 * member through the formatter that the options' resolver supplies for its type. Deserialize works
 * the other way: nil yields null; otherwise it creates an empty Preset and assigns members by
 * element index, skipping any past the known 21. Both methods must keep the same order, or saved
 * data loads into the wrong members or fails on a type mismatch.
 */
using Systems.Persistence.MessagePacks;
using MessagePack;
using MessagePack.Formatters;
using System.Collections.Generic;
using MessagePack.Resolvers;

namespace MessagePack.Formatters.Systems.Persistence.MessagePacks
{
    public sealed class PresetFormatter : IMessagePackFormatter<global::Systems.Persistence.MessagePacks.Preset>
    {
        public void Serialize(ref MessagePackWriter writer, global::Systems.Persistence.MessagePacks.Preset value, MessagePackSerializerOptions options)
        {
            // A null preset becomes a single nil token, which Deserialize turns back into null
            // before reading any header.
            if (value == null)
            {
                writer.WriteNil();
                return;
            }
            
            // Every value below is written by a formatter from this resolver, so the string, list
            // and nested message types must be registered there; GetFormatterWithVerify throws if
            // the resolver has no formatter for a type.
            IFormatterResolver formatterResolver = options.Resolver;
            // The count must equal the number of values written after it, because a reader that
            // trusts it would otherwise misalign every later token. A new member means raising
            // this count and appending its write at the end, so positions 0 to 20 keep their
            // meaning.
            writer.WriteArrayHeader(21);
            // Position 0. The string and list formatters write null as nil, so each member still
            // takes exactly one slot.
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.Name, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.SceneFileName, options);
            formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.BoxFileName, options);
            formatterResolver.GetFormatterWithVerify<List<global::Systems.Persistence.MessagePacks.ItemMessagePack>>().Serialize(ref writer, value.ItemInformation, options);
            formatterResolver.GetFormatterWithVerify<List<global::Systems.Persistence.MessagePacks.ColorableGroupMessagePack>>().Serialize(ref writer, value.ColorableInformation, options);
            formatterResolver.GetFormatterWithVerify<List<global::Systems.Persistence.MessagePacks.ToggleableLightGroupMessagePack>>().Serialize(ref writer, value.ToggleableLightInformation, options);
            formatterResolver.GetFormatterWithVerify<List<global::Systems.Persistence.MessagePacks.MoveSliderWallMessagePack>>().Serialize(ref writer, value.MoveSliderWallInformation, options);
            // Position 7 holds a single object rather than a list; its formatter writes its own
            // nested array or nil.
            formatterResolver.GetFormatterWithVerify<global::Systems.Persistence.MessagePacks.AvatarMessagePack>().Serialize(ref writer, value.AvatarMessagePack, options);
            formatterResolver.GetFormatterWithVerify<List<global::Systems.Persistence.MessagePacks.SerializeTransformMessagePack>>().Serialize(ref writer, value.SerializeTransformMessagePacks, options);
            formatterResolver.GetFormatterWithVerify<List<global::Systems.Persistence.MessagePacks.RotateableGroupMessagePack>>().Serialize(ref writer, value.RotateableInformation, options);
            formatterResolver.GetFormatterWithVerify<List<global::Systems.Persistence.MessagePacks.StreamViewerGroupMessagePack>>().Serialize(ref writer, value.StreamViewerInformation, options);
            // Position 11 uses the LightSetting type from the global namespace, not one from the
            // MessagePacks namespace.
            formatterResolver.GetFormatterWithVerify<global::LightSetting>().Serialize(ref writer, value.LightSettingsInformation, options);
            formatterResolver.GetFormatterWithVerify<List<global::Systems.Persistence.MessagePacks.BoothMessagePack>>().Serialize(ref writer, value.BoothInformation, options);
            formatterResolver.GetFormatterWithVerify<List<global::Systems.Persistence.MessagePacks.AlvaVoEventProcessArticleMessagePack>>().Serialize(ref writer, value.ArticleList, options);
            formatterResolver.GetFormatterWithVerify<List<global::Systems.Persistence.MessagePacks.PortalGroupMessagePack>>().Serialize(ref writer, value.PortalList, options);
            formatterResolver.GetFormatterWithVerify<List<global::Systems.Persistence.MessagePacks.ChromaGroupMessagePack>>().Serialize(ref writer, value.ChromaList, options);
            formatterResolver.GetFormatterWithVerify<List<global::Systems.Persistence.MessagePacks.PlaceholderGroupMessagePack>>().Serialize(ref writer, value.PlaceHolderList, options);
            formatterResolver.GetFormatterWithVerify<List<global::Systems.Persistence.MessagePacks.LabelMessagePack>>().Serialize(ref writer, value.LabelList, options);
            formatterResolver.GetFormatterWithVerify<List<global::Systems.Persistence.MessagePacks.LineMessagePack>>().Serialize(ref writer, value.LineList, options);
            formatterResolver.GetFormatterWithVerify<List<global::Systems.Persistence.MessagePacks.TableGroupMessagePack>>().Serialize(ref writer, value.TableList, options);
            // Position 20 is the last; case 20 in Deserialize must read the same type.
            formatterResolver.GetFormatterWithVerify<List<global::Systems.Persistence.MessagePacks.TableSeatGroupMessagePack>>().Serialize(ref writer, value.TableSeatList, options);
        }

        public global::Systems.Persistence.MessagePacks.Preset Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
        {
            // Consumes the nil token if there is one; otherwise the reader stays at the array
            // header.
            if (reader.TryReadNil())
            {
                return null;
            }
            
            // Raises the reader's nesting depth and throws if it passes the limit in the options'
            // security settings, which bounds recursion through the nested formatters; the
            // decrement before return pairs with it.
            options.Security.DepthStep(ref reader);
            IFormatterResolver formatterResolver = options.Resolver;
            // The count comes from the data, not from the 21 that Serialize writes, so shorter or
            // longer arrays are accepted.
            int rangeNum = reader.ReadArrayHeader();
            // Members whose positions are missing from the data keep whatever this constructor
            // leaves in them; for example, a 19-element array leaves TableList and TableSeatList
            // untouched because the loop stops at i = 19.
            global::Systems.Persistence.MessagePacks.Preset result = new global::Systems.Persistence.MessagePacks.Preset();
            // Each pass must consume exactly one element, by deserializing or skipping it, so that
            // index i stays aligned with the i-th token.
            for (int i = 0; i < rangeNum; i++)
            {
                switch (i)
                {
                    case 0:
                        result.Name = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        continue;
                    case 1:
                        result.SceneFileName = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        continue;
                    case 2:
                        result.BoxFileName = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                        continue;
                    case 3:
                        result.ItemInformation = formatterResolver.GetFormatterWithVerify<List<global::Systems.Persistence.MessagePacks.ItemMessagePack>>().Deserialize(ref reader, options);
                        continue;
                    case 4:
                        result.ColorableInformation = formatterResolver.GetFormatterWithVerify<List<global::Systems.Persistence.MessagePacks.ColorableGroupMessagePack>>().Deserialize(ref reader, options);
                        continue;
                    case 5:
                        result.ToggleableLightInformation = formatterResolver.GetFormatterWithVerify<List<global::Systems.Persistence.MessagePacks.ToggleableLightGroupMessagePack>>().Deserialize(ref reader, options);
                        continue;
                    case 6:
                        result.MoveSliderWallInformation = formatterResolver.GetFormatterWithVerify<List<global::Systems.Persistence.MessagePacks.MoveSliderWallMessagePack>>().Deserialize(ref reader, options);
                        continue;
                    case 7:
                        result.AvatarMessagePack = formatterResolver.GetFormatterWithVerify<global::Systems.Persistence.MessagePacks.AvatarMessagePack>().Deserialize(ref reader, options);
                        continue;
                    case 8:
                        result.SerializeTransformMessagePacks = formatterResolver.GetFormatterWithVerify<List<global::Systems.Persistence.MessagePacks.SerializeTransformMessagePack>>().Deserialize(ref reader, options);
                        continue;
                    case 9:
                        result.RotateableInformation = formatterResolver.GetFormatterWithVerify<List<global::Systems.Persistence.MessagePacks.RotateableGroupMessagePack>>().Deserialize(ref reader, options);
                        continue;
                    case 10:
                        result.StreamViewerInformation = formatterResolver.GetFormatterWithVerify<List<global::Systems.Persistence.MessagePacks.StreamViewerGroupMessagePack>>().Deserialize(ref reader, options);
                        continue;
                    case 11:
                        result.LightSettingsInformation = formatterResolver.GetFormatterWithVerify<global::LightSetting>().Deserialize(ref reader, options);
                        continue;
                    case 12:
                        result.BoothInformation = formatterResolver.GetFormatterWithVerify<List<global::Systems.Persistence.MessagePacks.BoothMessagePack>>().Deserialize(ref reader, options);
                        continue;
                    case 13:
                        result.ArticleList = formatterResolver.GetFormatterWithVerify<List<global::Systems.Persistence.MessagePacks.AlvaVoEventProcessArticleMessagePack>>().Deserialize(ref reader, options);
                        continue;
                    case 14:
                        result.PortalList = formatterResolver.GetFormatterWithVerify<List<global::Systems.Persistence.MessagePacks.PortalGroupMessagePack>>().Deserialize(ref reader, options);
                        continue;
                    case 15:
                        result.ChromaList = formatterResolver.GetFormatterWithVerify<List<global::Systems.Persistence.MessagePacks.ChromaGroupMessagePack>>().Deserialize(ref reader, options);
                        continue;
                    case 16:
                        result.PlaceHolderList = formatterResolver.GetFormatterWithVerify<List<global::Systems.Persistence.MessagePacks.PlaceholderGroupMessagePack>>().Deserialize(ref reader, options);
                        continue;
                    case 17:
                        result.LabelList = formatterResolver.GetFormatterWithVerify<List<global::Systems.Persistence.MessagePacks.LabelMessagePack>>().Deserialize(ref reader, options);
                        continue;
                    case 18:
                        result.LineList = formatterResolver.GetFormatterWithVerify<List<global::Systems.Persistence.MessagePacks.LineMessagePack>>().Deserialize(ref reader, options);
                        continue;
                    case 19:
                        result.TableList = formatterResolver.GetFormatterWithVerify<List<global::Systems.Persistence.MessagePacks.TableGroupMessagePack>>().Deserialize(ref reader, options);
                        continue;
                    case 20:
                        result.TableSeatList = formatterResolver.GetFormatterWithVerify<List<global::Systems.Persistence.MessagePacks.TableSeatGroupMessagePack>>().Deserialize(ref reader, options);
                        continue;
                    // Positions past 20 are passed over whole, nested content included; a
                    // 23-element array, for example, skips indices 21 and 22.
                    default:
                        reader.Skip();
                        continue;
                }
            }

            // Undoes the DepthStep above, so values that a parent formatter reads afterwards start
            // again from the parent's depth.
            reader.Depth--;
            return result;
        }
    }
}
