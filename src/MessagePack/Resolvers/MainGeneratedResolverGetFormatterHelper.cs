/*
 * Maps a runtime Type to a newly built MessagePack formatter for the persistence, plugin and web
 * types listed here, in two steps. A static dictionary turns the exact Type into an integer key,
 * and a switch turns that key into a new formatter instance. The dictionary is filled once by the
 * static constructor before the first call and is only read after that. The integers do nothing
 * but link the two tables, so each dictionary entry needs a case with the same number, and the
 * reverse. Types not in the table get null, which a caller has to read as "no formatter here".
 */
#pragma warning disable 108

namespace MessagePack.Resolvers
{
    using System;
    using MessagePack;

    /// <summary>
    /// Static, so it has no instances. A caller gets back an object that it must cast to
    /// IMessagePackFormatter&lt;T&gt; for the very Type it passed in; that pairing holds only while
    /// each case builds the formatter for the type that shares its key.
    /// </summary>
    internal static class MainGeneratedResolverGetFormatterHelper
    {
        /// <summary>
        /// Maps an exact Type to its case number; it is filled once and then only read. Keys match
        /// by Type equality, so List&lt;X&gt;, X[] and X are three separate entries, and a subclass
        /// or an interface of a listed type finds nothing.
        /// </summary>
        static readonly global::System.Collections.Generic.Dictionary<System.Type, int> lookup;

        /// <summary>
        /// The runtime runs this once, before the class is first used. A duplicate Type in the
        /// initializer would make the dictionary throw here, and the runtime would then raise
        /// TypeInitializationException on this call and on every later call to GetFormatter.
        /// </summary>
        static MainGeneratedResolverGetFormatterHelper()
        {
            // The capacity of 71 equals the entry count (keys 0 through 70), so the table starts
            // at full size; adding an entry still works because the dictionary just grows. Entries
            // come in four runs, and the switch mirrors them: string-keyed dictionaries (0 to 2),
            // lists (3 to 18), arrays (19 to 30) and single types (31 to 70).
            lookup = new global::System.Collections.Generic.Dictionary<System.Type, int>(71)
            {
                {typeof(System.Collections.Generic.Dictionary<string, global::Plugins.GalreVik.BoxImporter.Box>), 0 },
                {typeof(System.Collections.Generic.Dictionary<string, global::Plugins.Spaghetti.GalreVik.MessagePacks.BinaryFileDescriptor>), 1 },
                {typeof(System.Collections.Generic.Dictionary<string, global::Systems.Persistence.MessagePacks.Preset>), 2 },
                {typeof(System.Collections.Generic.List<global::Systems.Persistence.MessagePacks.BoothMessagePack>), 3 },
                {typeof(System.Collections.Generic.List<global::Systems.Persistence.MessagePacks.ChromaGroupMessagePack>), 4 },
                {typeof(System.Collections.Generic.List<global::Systems.Persistence.MessagePacks.ColorableGroupMessagePack>), 5 },
                {typeof(System.Collections.Generic.List<global::Systems.Persistence.MessagePacks.ItemMessagePack>), 6 },
                {typeof(System.Collections.Generic.List<global::Systems.Persistence.MessagePacks.LabelMessagePack>), 7 },
                {typeof(System.Collections.Generic.List<global::Systems.Persistence.MessagePacks.LineMessagePack>), 8 },
                {typeof(System.Collections.Generic.List<global::Systems.Persistence.MessagePacks.MoveSliderWallMessagePack>), 9 },
                {typeof(System.Collections.Generic.List<global::Systems.Persistence.MessagePacks.PlaceholderGroupMessagePack>), 10 },
                {typeof(System.Collections.Generic.List<global::Systems.Persistence.MessagePacks.PortalGroupMessagePack>), 11 },
                {typeof(System.Collections.Generic.List<global::Systems.Persistence.MessagePacks.RotateableGroupMessagePack>), 12 },
                {typeof(System.Collections.Generic.List<global::Systems.Persistence.MessagePacks.SerializeTransformMessagePack>), 13 },
                {typeof(System.Collections.Generic.List<global::Systems.Persistence.MessagePacks.StreamViewerGroupMessagePack>), 14 },
                {typeof(System.Collections.Generic.List<global::Systems.Persistence.MessagePacks.TableGroupMessagePack>), 15 },
                {typeof(System.Collections.Generic.List<global::Systems.Persistence.MessagePacks.TableSeatGroupMessagePack>), 16 },
                {typeof(System.Collections.Generic.List<global::Systems.Persistence.MessagePacks.ToggleableLightGroupMessagePack>), 17 },
                {typeof(System.Collections.Generic.List<global::Systems.Persistence.MessagePacks.AlvaVoEventProcessArticleMessagePack>), 18 },
                {typeof(global::Systems.Persistence.MessagePacks.BoothItemMessagePack[]), 19 },
                {typeof(global::Systems.Persistence.MessagePacks.BoothMessagePack[]), 20 },
                {typeof(global::Systems.Persistence.MessagePacks.ChromaMessagePack[]), 21 },
                {typeof(global::Systems.Persistence.MessagePacks.ColorableMessagePack[]), 22 },
                {typeof(global::Systems.Persistence.MessagePacks.PlaceholderMessagePack[]), 23 },
                {typeof(global::Systems.Persistence.MessagePacks.PortalMessagePack[]), 24 },
                {typeof(global::Systems.Persistence.MessagePacks.RotatableMessagePack[]), 25 },
                {typeof(global::Systems.Persistence.MessagePacks.StreamViewerMessagePack[]), 26 },
                {typeof(global::Systems.Persistence.MessagePacks.TableMessagePack[]), 27 },
                {typeof(global::Systems.Persistence.MessagePacks.TableSeatMessagePack[]), 28 },
                {typeof(global::Systems.Persistence.MessagePacks.TextureData[]), 29 },
                {typeof(global::Systems.Persistence.MessagePacks.ToggleableLightMessagePack[]), 30 },
                {typeof(global::Model.Behaviour.TableUtilities.SpawnSeatsRectangular.Side), 31 },
                {typeof(global::LightSetting), 32 },
                {typeof(global::Plugins.GalreVik.BoxImporter.Box), 33 },
                {typeof(global::Plugins.Spaghetti.GalreVik.MessagePacks.BinaryFileDescriptor), 34 },
                {typeof(global::Systems.Persistence.MessagePacks.AvatarMessagePack), 35 },
                {typeof(global::Systems.Persistence.MessagePacks.BoothColorableMessagePack), 36 },
                {typeof(global::Systems.Persistence.MessagePacks.BoothGroupMessagePack), 37 },
                {typeof(global::Systems.Persistence.MessagePacks.BoothItemMessagePack), 38 },
                {typeof(global::Systems.Persistence.MessagePacks.BoothMessagePack), 39 },
                {typeof(global::Systems.Persistence.MessagePacks.BoothTextureableMessagePack), 40 },
                {typeof(global::Systems.Persistence.MessagePacks.BoothVideoableMessagePack), 41 },
                {typeof(global::Systems.Persistence.MessagePacks.ChromaGroupMessagePack), 42 },
                {typeof(global::Systems.Persistence.MessagePacks.ChromaMessagePack), 43 },
                {typeof(global::Systems.Persistence.MessagePacks.ColorableGroupMessagePack), 44 },
                {typeof(global::Systems.Persistence.MessagePacks.ColorableMessagePack), 45 },
                {typeof(global::Systems.Persistence.MessagePacks.Event), 46 },
                {typeof(global::Systems.Persistence.MessagePacks.ItemMessagePack), 47 },
                {typeof(global::Systems.Persistence.MessagePacks.LabelMessagePack), 48 },
                {typeof(global::Systems.Persistence.MessagePacks.LineMessagePack), 49 },
                {typeof(global::Systems.Persistence.MessagePacks.MoveSliderWallMessagePack), 50 },
                {typeof(global::Systems.Persistence.MessagePacks.PlaceholderGroupMessagePack), 51 },
                {typeof(global::Systems.Persistence.MessagePacks.PlaceholderMessagePack), 52 },
                {typeof(global::Systems.Persistence.MessagePacks.PortalGroupMessagePack), 53 },
                {typeof(global::Systems.Persistence.MessagePacks.PortalMessagePack), 54 },
                {typeof(global::Systems.Persistence.MessagePacks.Preset), 55 },
                {typeof(global::Systems.Persistence.MessagePacks.Project), 56 },
                {typeof(global::Systems.Persistence.MessagePacks.RotatableMessagePack), 57 },
                {typeof(global::Systems.Persistence.MessagePacks.RotateableGroupMessagePack), 58 },
                {typeof(global::Systems.Persistence.MessagePacks.SerializeTransformMessagePack), 59 },
                {typeof(global::Systems.Persistence.MessagePacks.StreamViewerGroupMessagePack), 60 },
                {typeof(global::Systems.Persistence.MessagePacks.StreamViewerMessagePack), 61 },
                {typeof(global::Systems.Persistence.MessagePacks.TableGroupMessagePack), 62 },
                {typeof(global::Systems.Persistence.MessagePacks.TableMessagePack), 63 },
                {typeof(global::Systems.Persistence.MessagePacks.TableSeatGroupMessagePack), 64 },
                {typeof(global::Systems.Persistence.MessagePacks.TableSeatMessagePack), 65 },
                {typeof(global::Systems.Persistence.MessagePacks.TextureData), 66 },
                {typeof(global::Systems.Persistence.MessagePacks.ToggleableLightGroupMessagePack), 67 },
                {typeof(global::Systems.Persistence.MessagePacks.ToggleableLightMessagePack), 68 },
                {typeof(global::Systems.Persistence.MessagePacks.AlvaVoEventProcessArticleMessagePack), 69 },
                {typeof(global::Web.VenuefinderJson), 70 },
            };
        }

        /// <summary>
        /// Returns a new formatter for t, or null when t is not in the table. For example,
        /// typeof(List&lt;BoothMessagePack&gt;) finds 3 and yields
        /// ListFormatter&lt;BoothMessagePack&gt;; typeof(BoothMessagePack[]) finds 20 and yields
        /// ArrayFormatter&lt;BoothMessagePack&gt;; typeof(BoothMessagePack) finds 39 and yields
        /// BoothMessagePackFormatter. Each call builds a fresh object, so any reuse must come from
        /// the caller caching the result.
        /// </summary>
        internal static object GetFormatter(System.Type t)
        {
            int key;
            // A miss returns null before the switch is reached. A null t is not treated as a miss:
            // Dictionary.TryGetValue throws ArgumentNullException for a null key.
            if (!lookup.TryGetValue(t, out key)) return null;

            // The case numbers must match the dictionary values one for one. If one side is
            // renumbered without the other, the method hands out a formatter for the wrong type,
            // and the error shows up only later, when the caller casts it.
            switch (key)
            {
                // Keys 0 to 2 build dictionary formatters for string-keyed maps. The value type is
                // written and read with whatever formatter the active resolver gives for it; for
                // these three value types that formatter is also in this table, at 33, 34 and 55.
                case 0: return new MessagePack.Formatters.DictionaryFormatter<string, global::Plugins.GalreVik.BoxImporter.Box>();
                case 1: return new MessagePack.Formatters.DictionaryFormatter<string, global::Plugins.Spaghetti.GalreVik.MessagePacks.BinaryFileDescriptor>();
                case 2: return new MessagePack.Formatters.DictionaryFormatter<string, global::Systems.Persistence.MessagePacks.Preset>();
                // Keys 3 to 18 build list formatters. Like the map formatters, they depend on the
                // resolver for the element type; for example, the BoothMessagePack elements of key
                // 3 are handled by key 39.
                case 3: return new MessagePack.Formatters.ListFormatter<global::Systems.Persistence.MessagePacks.BoothMessagePack>();
                case 4: return new MessagePack.Formatters.ListFormatter<global::Systems.Persistence.MessagePacks.ChromaGroupMessagePack>();
                case 5: return new MessagePack.Formatters.ListFormatter<global::Systems.Persistence.MessagePacks.ColorableGroupMessagePack>();
                case 6: return new MessagePack.Formatters.ListFormatter<global::Systems.Persistence.MessagePacks.ItemMessagePack>();
                case 7: return new MessagePack.Formatters.ListFormatter<global::Systems.Persistence.MessagePacks.LabelMessagePack>();
                case 8: return new MessagePack.Formatters.ListFormatter<global::Systems.Persistence.MessagePacks.LineMessagePack>();
                case 9: return new MessagePack.Formatters.ListFormatter<global::Systems.Persistence.MessagePacks.MoveSliderWallMessagePack>();
                case 10: return new MessagePack.Formatters.ListFormatter<global::Systems.Persistence.MessagePacks.PlaceholderGroupMessagePack>();
                case 11: return new MessagePack.Formatters.ListFormatter<global::Systems.Persistence.MessagePacks.PortalGroupMessagePack>();
                case 12: return new MessagePack.Formatters.ListFormatter<global::Systems.Persistence.MessagePacks.RotateableGroupMessagePack>();
                case 13: return new MessagePack.Formatters.ListFormatter<global::Systems.Persistence.MessagePacks.SerializeTransformMessagePack>();
                case 14: return new MessagePack.Formatters.ListFormatter<global::Systems.Persistence.MessagePacks.StreamViewerGroupMessagePack>();
                case 15: return new MessagePack.Formatters.ListFormatter<global::Systems.Persistence.MessagePacks.TableGroupMessagePack>();
                case 16: return new MessagePack.Formatters.ListFormatter<global::Systems.Persistence.MessagePacks.TableSeatGroupMessagePack>();
                case 17: return new MessagePack.Formatters.ListFormatter<global::Systems.Persistence.MessagePacks.ToggleableLightGroupMessagePack>();
                // This list comes after the alphabetical run, and its element formatter is key 69.
                // The numbers only have to pair up between the two tables; they don't have to
                // follow any order.
                case 18: return new MessagePack.Formatters.ListFormatter<global::Systems.Persistence.MessagePacks.AlvaVoEventProcessArticleMessagePack>();
                // Keys 19 to 30 build array formatters for T[]. An array and a List of the same
                // element type, such as BoothMessagePack[] at 20 and List<BoothMessagePack> at 3,
                // need separate entries because their Types differ.
                case 19: return new MessagePack.Formatters.ArrayFormatter<global::Systems.Persistence.MessagePacks.BoothItemMessagePack>();
                case 20: return new MessagePack.Formatters.ArrayFormatter<global::Systems.Persistence.MessagePacks.BoothMessagePack>();
                case 21: return new MessagePack.Formatters.ArrayFormatter<global::Systems.Persistence.MessagePacks.ChromaMessagePack>();
                case 22: return new MessagePack.Formatters.ArrayFormatter<global::Systems.Persistence.MessagePacks.ColorableMessagePack>();
                case 23: return new MessagePack.Formatters.ArrayFormatter<global::Systems.Persistence.MessagePacks.PlaceholderMessagePack>();
                case 24: return new MessagePack.Formatters.ArrayFormatter<global::Systems.Persistence.MessagePacks.PortalMessagePack>();
                case 25: return new MessagePack.Formatters.ArrayFormatter<global::Systems.Persistence.MessagePacks.RotatableMessagePack>();
                case 26: return new MessagePack.Formatters.ArrayFormatter<global::Systems.Persistence.MessagePacks.StreamViewerMessagePack>();
                case 27: return new MessagePack.Formatters.ArrayFormatter<global::Systems.Persistence.MessagePacks.TableMessagePack>();
                case 28: return new MessagePack.Formatters.ArrayFormatter<global::Systems.Persistence.MessagePacks.TableSeatMessagePack>();
                case 29: return new MessagePack.Formatters.ArrayFormatter<global::Systems.Persistence.MessagePacks.TextureData>();
                case 30: return new MessagePack.Formatters.ArrayFormatter<global::Systems.Persistence.MessagePacks.ToggleableLightMessagePack>();
                // Keys 31 to 70 each build one dedicated formatter for a single type. The nested
                // type SpawnSeatsRectangular.Side at 31 gets a formatter whose name joins the
                // outer and inner type names with an underscore.
                case 31: return new MessagePack.Formatters.Model.Behaviour.TableUtilities.SpawnSeatsRectangular_SideFormatter();
                // LightSetting is in the global namespace, so its formatter sits directly in
                // MessagePack.Formatters.
                case 32: return new MessagePack.Formatters.LightSettingFormatter();
                case 33: return new MessagePack.Formatters.Plugins.GoinPlaces.BoxImporter.BoxFormatter();
                case 34: return new MessagePack.Formatters.Plugins.Spaghetti.GoinPlaces.MessagePacks.BinaryFileDescriptorFormatter();
                // Keys 35 to 69 cover the Systems.Persistence.MessagePacks types, which are the
                // element types of most list and array entries above. If one of these is removed,
                // the matching collection formatters must find that element formatter through some
                // other resolver.
                case 35: return new MessagePack.Formatters.Systems.Persistence.MessagePacks.AvatarMessagePackFormatter();
                case 36: return new MessagePack.Formatters.Systems.Persistence.MessagePacks.BoothColorableMessagePackFormatter();
                case 37: return new MessagePack.Formatters.Systems.Persistence.MessagePacks.BoothGroupMessagePackFormatter();
                case 38: return new MessagePack.Formatters.Systems.Persistence.MessagePacks.BoothItemMessagePackFormatter();
                case 39: return new MessagePack.Formatters.Systems.Persistence.MessagePacks.BoothMessagePackFormatter();
                case 40: return new MessagePack.Formatters.Systems.Persistence.MessagePacks.BoothTextureableMessagePackFormatter();
                case 41: return new MessagePack.Formatters.Systems.Persistence.MessagePacks.BoothVideoableMessagePackFormatter();
                case 42: return new MessagePack.Formatters.Systems.Persistence.MessagePacks.ChromaGroupMessagePackFormatter();
                case 43: return new MessagePack.Formatters.Systems.Persistence.MessagePacks.ChromaMessagePackFormatter();
                case 44: return new MessagePack.Formatters.Systems.Persistence.MessagePacks.ColorableGroupMessagePackFormatter();
                case 45: return new MessagePack.Formatters.Systems.Persistence.MessagePacks.ColorableMessagePackFormatter();
                case 46: return new MessagePack.Formatters.Systems.Persistence.MessagePacks.EventFormatter();
                case 47: return new MessagePack.Formatters.Systems.Persistence.MessagePacks.ItemMessagePackFormatter();
                case 48: return new MessagePack.Formatters.Systems.Persistence.MessagePacks.LabelMessagePackFormatter();
                case 49: return new MessagePack.Formatters.Systems.Persistence.MessagePacks.LineMessagePackFormatter();
                case 50: return new MessagePack.Formatters.Systems.Persistence.MessagePacks.MoveSliderWallMessagePackFormatter();
                case 51: return new MessagePack.Formatters.Systems.Persistence.MessagePacks.PlaceholderGroupMessagePackFormatter();
                case 52: return new MessagePack.Formatters.Systems.Persistence.MessagePacks.PlaceholderMessagePackFormatter();
                case 53: return new MessagePack.Formatters.Systems.Persistence.MessagePacks.PortalGroupMessagePackFormatter();
                case 54: return new MessagePack.Formatters.Systems.Persistence.MessagePacks.PortalMessagePackFormatter();
                case 55: return new MessagePack.Formatters.Systems.Persistence.MessagePacks.PresetFormatter();
                case 56: return new MessagePack.Formatters.Systems.Persistence.MessagePacks.ProjectFormatter();
                case 57: return new MessagePack.Formatters.Systems.Persistence.MessagePacks.RotatableMessagePackFormatter();
                case 58: return new MessagePack.Formatters.Systems.Persistence.MessagePacks.RotateableGroupMessagePackFormatter();
                case 59: return new MessagePack.Formatters.Systems.Persistence.MessagePacks.SerializeTransformMessagePackFormatter();
                case 60: return new MessagePack.Formatters.Systems.Persistence.MessagePacks.StreamViewerGroupMessagePackFormatter();
                case 61: return new MessagePack.Formatters.Systems.Persistence.MessagePacks.StreamViewerMessagePackFormatter();
                case 62: return new MessagePack.Formatters.Systems.Persistence.MessagePacks.TableGroupMessagePackFormatter();
                case 63: return new MessagePack.Formatters.Systems.Persistence.MessagePacks.TableMessagePackFormatter();
                case 64: return new MessagePack.Formatters.Systems.Persistence.MessagePacks.TableSeatGroupMessagePackFormatter();
                case 65: return new MessagePack.Formatters.Systems.Persistence.MessagePacks.TableSeatMessagePackFormatter();
                case 66: return new MessagePack.Formatters.Systems.Persistence.MessagePacks.TextureDataFormatter();
                case 67: return new MessagePack.Formatters.Systems.Persistence.MessagePacks.ToggleableLightGroupMessagePackFormatter();
                case 68: return new MessagePack.Formatters.Systems.Persistence.MessagePacks.ToggleableLightMessagePackFormatter();
                case 69: return new MessagePack.Formatters.Systems.Persistence.MessagePacks.AlvaVoEventProcessArticleMessagePackFormatter();
                // Key 70 is the only type from the Web namespace and ends the numbering, so a new
                // type would take 71 in both tables.
                case 70: return new MessagePack.Formatters.Web.VenuefinderJsonFormatter();
                // Reached only when the dictionary holds a number that has no case, for example
                // when an entry is added without its matching case. The caller then gets the same
                // null as for an unknown type.
                default: return null;
            }
        }
    }
}
