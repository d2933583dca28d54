/*
 * Supplies MessagePack formatters for the BpConnect types and BinaryFileDescriptor through one
 * shared resolver. GetFormatter<T> reads a static cache kept for each T; the first read for a
 * given T runs that cache's static constructor, which asks the helper for a formatter by exact
 * Type and stores the result. The helper maps the Type to an integer and the integer to a new
 * formatter, so each T's formatter is built once and then reused. Types the helper does not know
 * get null.
 */
#pragma warning disable 108

namespace MessagePack.Resolvers
{
    using System;
    using MessagePack;

    /// <summary>
    /// Holds no instance state, since everything it returns lives in the static
    /// FormatterCache&lt;T&gt;.
    /// </summary>
    public class PluginsGoinPlacesResolver : global::MessagePack.IFormatterResolver
    {
        /// <summary>
        /// Together with the private constructor, this makes Instance the only object of this type,
        /// and it is the one to hand over wherever a resolver is expected.
        /// </summary>
        public static readonly global::MessagePack.IFormatterResolver Instance = new PluginsGoinPlacesResolver();
        
        private PluginsGoinPlacesResolver() { }

        /// <summary>
        /// Returns the cached formatter for T, or null when the helper has none; under the
        /// IFormatterResolver contract, null means this resolver does not handle T. For example,
        /// GetFormatter&lt;BpEvent[]&gt;() yields an ArrayFormatter&lt;BpEvent&gt; (key 0) and
        /// returns that same object on every later call, while GetFormatter&lt;string&gt;() yields
        /// null.
        /// </summary>
        public global::MessagePack.Formatters.IMessagePackFormatter<T> GetFormatter<T>()
        {
            return FormatterCache<T>.Formatter;
        }

        /// <summary>
        /// Each closed type FormatterCache&lt;X&gt; has its own static field and its own static
        /// constructor, which the runtime runs once before first use. That alone limits the helper
        /// to one call per T, with no lock and no dictionary.
        /// </summary>
        private static class FormatterCache<T>
        {
            internal static readonly global::MessagePack.Formatters.IMessagePackFormatter<T> Formatter;

            /// <summary>
            /// If anything here throws, such as the cast below, the runtime rethrows it as
            /// TypeInitializationException. Every later GetFormatter&lt;T&gt; for that same T then
            /// throws again, because a static constructor that failed is not retried.
            /// </summary>
            static FormatterCache()
            {
                var f = PluginsGoinPlacesResolverGetFormatterHelper.GetFormatter(typeof(T));
                // On a miss, Formatter keeps its default value of null, and that null is cached
                // just like a hit, so the helper is never asked about T again.
                if (f != null)
                {
                    // The helper returns object, so this cast holds only if the case chosen for
                    // typeof(T) builds a formatter of T. A key paired with the wrong case surfaces
                    // here as InvalidCastException.
                    Formatter = (global::MessagePack.Formatters.IMessagePackFormatter<T>)f;
                }
            }
        }
    }
}

namespace MessagePack.Resolvers
{
    using System;
    using MessagePack;

    /// <summary>
    /// Uses the same two-step scheme as MainGeneratedResolverGetFormatterHelper, with its own
    /// numbering starting at 0. BinaryFileDescriptor appears in both helpers (26 here, 34 there),
    /// so the formatter used for it depends on which resolver is asked first.
    /// </summary>
    internal static class PluginsGoinPlacesResolverGetFormatterHelper
    {
        static readonly global::System.Collections.Generic.Dictionary<Type, int> lookup;

        static PluginsGoinPlacesResolverGetFormatterHelper()
        {
            // The capacity of 27 matches the 27 entries (keys 0 to 26): arrays first (0 to 9),
            // then single types (10 to 26). A duplicate Type would throw in this static
            // constructor.
            lookup = new global::System.Collections.Generic.Dictionary<Type, int>(27)
            {
                {typeof(global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Events.BpEvent[]), 0 },
                {typeof(global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Events.BpEventArticle[]), 1 },
                {typeof(global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Process.BpProcess[]), 2 },
                {typeof(global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Process.BpProcessArticle[]), 3 },
                {typeof(global::Plugins.Spaghetti.GalreVik.BpConnect.GET.RegisteredArticles.BpRegisteredArticle[]), 4 },
                {typeof(global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Stock.BpStockArticle[]), 5 },
                {typeof(global::Plugins.Spaghetti.GalreVik.BpConnect.NestedKeyValuePair[]), 6 },
                {typeof(global::Plugins.Spaghetti.GalreVik.BpConnect.POST.RegisterArticles.BpPrefabExport[]), 7 },
                {typeof(global::Plugins.Spaghetti.GalreVik.BpConnect.PUT.UpdateProcess.BpUpdateProcess[]), 8 },
                {typeof(global::Plugins.Spaghetti.GalreVik.BpConnect.PUT.UpdateProcess.BpUpdateProcessArticle[]), 9 },
                {typeof(global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Events.BpEvent), 10 },
                {typeof(global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Events.BpEventArticle), 11 },
                {typeof(global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Events.BpEventList), 12 },
                {typeof(global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Process.BpProcess), 13 },
                {typeof(global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Process.BpProcessArticle), 14 },
                {typeof(global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Process.BpProcessList), 15 },
                {typeof(global::Plugins.Spaghetti.GalreVik.BpConnect.GET.RegisteredArticles.BpRegisteredArticle), 16 },
                {typeof(global::Plugins.Spaghetti.GalreVik.BpConnect.GET.RegisteredArticles.BpRegisteredArticleList), 17 },
                {typeof(global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Stock.BpStockArticle), 18 },
                {typeof(global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Stock.BpStockArticleList), 19 },
                {typeof(global::Plugins.Spaghetti.GalreVik.BpConnect.NestedKeyValuePair), 20 },
                {typeof(global::Plugins.Spaghetti.GalreVik.BpConnect.POST.RegisterArticles.BpPrefabExport), 21 },
                {typeof(global::Plugins.Spaghetti.GalreVik.BpConnect.POST.RegisterArticles.BpPrefabExportList), 22 },
                {typeof(global::Plugins.Spaghetti.GalreVik.BpConnect.PUT.UpdateProcess.BpUpdateProcess), 23 },
                {typeof(global::Plugins.Spaghetti.GalreVik.BpConnect.PUT.UpdateProcess.BpUpdateProcessArticle), 24 },
                {typeof(global::Plugins.Spaghetti.GalreVik.BpConnect.PUT.UpdateProcess.BpUpdateProcessList), 25 },
                {typeof(global::Plugins.Spaghetti.GalreVik.MessagePacks.BinaryFileDescriptor), 26 },
            };
        }

        internal static object GetFormatter(Type t)
        {
            int key;
            if (!lookup.TryGetValue(t, out key)) return null;

            switch (key)
            {
                // Keys 0 to 9 build array formatters whose elements come from the resolver in use;
                // for example, BpEvent[] at 0 relies on the formatter for BpEvent, which this
                // helper has at 10.
                case 0: return new MessagePack.Formatters.ArrayFormatter<global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Events.BpEvent>();
                case 1: return new MessagePack.Formatters.ArrayFormatter<global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Events.BpEventArticle>();
                case 2: return new MessagePack.Formatters.ArrayFormatter<global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Process.BpProcess>();
                case 3: return new MessagePack.Formatters.ArrayFormatter<global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Process.BpProcessArticle>();
                case 4: return new MessagePack.Formatters.ArrayFormatter<global::Plugins.Spaghetti.GalreVik.BpConnect.GET.RegisteredArticles.BpRegisteredArticle>();
                case 5: return new MessagePack.Formatters.ArrayFormatter<global::Plugins.Spaghetti.GalreVik.BpConnect.GET.Stock.BpStockArticle>();
                case 6: return new MessagePack.Formatters.ArrayFormatter<global::Plugins.Spaghetti.GalreVik.BpConnect.NestedKeyValuePair>();
                case 7: return new MessagePack.Formatters.ArrayFormatter<global::Plugins.Spaghetti.GalreVik.BpConnect.POST.RegisterArticles.BpPrefabExport>();
                case 8: return new MessagePack.Formatters.ArrayFormatter<global::Plugins.Spaghetti.GalreVik.BpConnect.PUT.UpdateProcess.BpUpdateProcess>();
                case 9: return new MessagePack.Formatters.ArrayFormatter<global::Plugins.Spaghetti.GalreVik.BpConnect.PUT.UpdateProcess.BpUpdateProcessArticle>();
                // Keys 10 to 26 build a dedicated formatter for each type. The List types at 12,
                // 15, 17, 19, 22 and 25 have formatters of their own, separate from the T[]
                // entries.
                case 10: return new MessagePack.Formatters.Plugins.Spaghetti.GoinPlaces.BpConnect.GET.Events.BpEventFormatter();
                case 11: return new MessagePack.Formatters.Plugins.Spaghetti.GoinPlaces.BpConnect.GET.Events.BpEventArticleFormatter();
                case 12: return new MessagePack.Formatters.Plugins.Spaghetti.GoinPlaces.BpConnect.GET.Events.BpEventListFormatter();
                case 13: return new MessagePack.Formatters.Plugins.Spaghetti.GoinPlaces.BpConnect.GET.Process.BpProcessFormatter();
                case 14: return new MessagePack.Formatters.Plugins.Spaghetti.GoinPlaces.BpConnect.GET.Process.BpProcessArticleFormatter();
                case 15: return new MessagePack.Formatters.Plugins.Spaghetti.GoinPlaces.BpConnect.GET.Process.BpProcessListFormatter();
                case 16: return new MessagePack.Formatters.Plugins.Spaghetti.GoinPlaces.BpConnect.GET.RegisteredArticles.BpRegisteredArticleFormatter();
                case 17: return new MessagePack.Formatters.Plugins.Spaghetti.GoinPlaces.BpConnect.GET.RegisteredArticles.BpRegisteredArticleListFormatter();
                case 18: return new MessagePack.Formatters.Plugins.Spaghetti.GoinPlaces.BpConnect.GET.Stock.BpStockArticleFormatter();
                case 19: return new MessagePack.Formatters.Plugins.Spaghetti.GoinPlaces.BpConnect.GET.Stock.BpStockArticleListFormatter();
                case 20: return new MessagePack.Formatters.Plugins.Spaghetti.GoinPlaces.BpConnect.NestedKeyValuePairFormatter();
                case 21: return new MessagePack.Formatters.Plugins.Spaghetti.GoinPlaces.BpConnect.POST.RegisterArticles.BpPrefabExportFormatter();
                case 22: return new MessagePack.Formatters.Plugins.Spaghetti.GoinPlaces.BpConnect.POST.RegisterArticles.BpPrefabExportListFormatter();
                case 23: return new MessagePack.Formatters.Plugins.Spaghetti.GoinPlaces.BpConnect.PUT.UpdateProcess.BpUpdateProcessFormatter();
                case 24: return new MessagePack.Formatters.Plugins.Spaghetti.GoinPlaces.BpConnect.PUT.UpdateProcess.BpUpdateProcessArticleFormatter();
                case 25: return new MessagePack.Formatters.Plugins.Spaghetti.GoinPlaces.BpConnect.PUT.UpdateProcess.BpUpdateProcessListFormatter();
                case 26: return new MessagePack.Formatters.Plugins.Spaghetti.GoinPlaces.MessagePacks.BinaryFileDescriptorFormatter();
                // Reached only for a number in the table that has no case. The result is the same
                // null as for an unknown type, and FormatterCache then stores it permanently.
                default: return null;
            }
        }
    }
}
