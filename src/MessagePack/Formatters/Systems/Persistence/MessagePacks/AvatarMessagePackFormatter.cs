/*
 * Converts AvatarMessagePack to and from a four-element MessagePack array of Enabled, Position,
 * Rotation and LocalScale, in that order. A null pack becomes nil, and nil reads back as null. The
 * vector and quaternion elements go through formatters taken from options.Resolver.
 * GetFormatterWithVerify needs one registered for each Unity type, so the encoding of those nested
 * values is set by that resolver rather than here.
 */
using System;
using System.Buffers;
using MessagePack;
using MessagePack.Internal;
using System.Runtime.CompilerServices;
using UnityEngine;
using Systems.Persistence.MessagePacks;

namespace MessagePack.Formatters.Systems.Persistence.MessagePacks
{
    public sealed class AvatarMessagePackFormatter : IMessagePackFormatter<global::Systems.Persistence.MessagePacks.AvatarMessagePack>
    {
        public void Serialize(ref MessagePack.MessagePackWriter writer, global::Systems.Persistence.MessagePacks.AvatarMessagePack value, MessagePack.MessagePackSerializerOptions options)
        {
            if(value == null)
            {
                writer.WriteNil();
                return;
            }
            

            var formatterResolver = options.Resolver;
            // The header count must equal the number of elements written below; reading relies on
            // it to know how many follow.
            writer.WriteArrayHeader(4);
            writer.Write(value.Enabled);
            global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<global::UnityEngine.Vector3>(formatterResolver).Serialize(ref writer, value.Position, options);
            global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<global::UnityEngine.Quaternion>(formatterResolver).Serialize(ref writer, value.Rotation, options);
            global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<global::UnityEngine.Vector3>(formatterResolver).Serialize(ref writer, value.LocalScale, options);
            
        }

        public global::Systems.Persistence.MessagePacks.AvatarMessagePack Deserialize(ref MessagePack.MessagePackReader reader, MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            // Increments the nesting depth and throws when it passes the options' limit; Depth--
            // before the return undoes it.
            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadArrayHeader();
            var __Enabled__ = default(System.Boolean);
            var __Position__ = default(UnityEngine.Vector3);
            var __Rotation__ = default(UnityEngine.Quaternion);
            var __LocalScale__ = default(UnityEngine.Vector3);

            // Elements are matched by index, and extra trailing elements are skipped with
            // reader.Skip. An array shorter than four leaves the rest at their defaults: a
            // two-element array leaves Rotation as default(Quaternion), with all four components
            // zero, and LocalScale as the zero vector.
            for (int i = 0; i < length; i++)
            {
                switch (i)
                {
                    case 0:
                        __Enabled__ = reader.ReadBoolean();
                        continue;
                    case 1:
                        __Position__ = global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<global::UnityEngine.Vector3>(formatterResolver).Deserialize(ref reader, options);
                        continue;
                    case 2:
                        __Rotation__ = global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<global::UnityEngine.Quaternion>(formatterResolver).Deserialize(ref reader, options);
                        continue;
                    case 3:
                        __LocalScale__ = global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<global::UnityEngine.Vector3>(formatterResolver).Deserialize(ref reader, options);
                        continue;

                    default:
                        reader.Skip();
                        continue;
                }
            }

            // The object is created and filled only after the loop, so it is returned even when
            // the array was empty.
            var __result = new global::Systems.Persistence.MessagePacks.AvatarMessagePack();
            __result.Enabled = __Enabled__;
            __result.Position = __Position__;
            __result.Rotation = __Rotation__;
            __result.LocalScale = __LocalScale__;
            reader.Depth--;
            return __result;
        }
        
    }
    
}
