/*
 * Builds MessagePack's default serializer options once, from a composite of generated, plugin,
 * Unity and built-in resolvers.
 */
using MessagePack;
using MessagePack.Formatters;
using MessagePack.Internal;
using MessagePack.Unity;
using MessagePack.Unity.Extension;
using MessagePack.Resolvers;

namespace Generated
{
    public static class MessagePackResolvers
    {
        static bool registered;
        /// <summary>
        /// Register for StaticCompositeResolver and set to MessagePackSerializer.DefaultResolver.
        /// </summary>
        public static void RegisterGeneratedResolver()
        {
            // The flag makes repeat calls do nothing, so the resolvers are registered at most
            // once.
            if (registered)
            {
                return;
            }
            registered = true;

            // The composite resolver asks resolvers in this order and uses the first formatter
            // found, so the generated resolvers take priority over the built-in and fallback ones.
            StaticCompositeResolver.Instance.Register(
                MessagePack.Resolvers.MainGeneratedResolver.Instance,
                MessagePack.Resolvers.PluginsGoinPlacesResolver.Instance,
                MessagePack.Unity.UnityResolver.Instance,
                MessagePack.Resolvers.BuiltinResolver.Instance,
                MessagePack.Resolvers.AttributeFormatterResolver.Instance,
                MessagePack.Resolvers.PrimitiveObjectResolver.Instance
            );

            // This runs after registration, so the default options use the completed composite
            // resolver.
            MessagePackSerializer.DefaultOptions = MessagePackSerializerOptions.Standard.WithResolver(StaticCompositeResolver.Instance);
        }
    }
}
