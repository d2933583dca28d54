/*
 * Converts an Event to and from a nine-element MessagePack array of strings, with a null Event
 * written as nil. Position in the array is the only key. CustomerName, DateFrom, DateTo, TimeFrom,
 * TimeTo, EventName, Pax, ContactName and ContactPhone occupy indices 0 through 8, in that order,
 * in both Serialize and Deserialize. Every field, including the dates, times and Pax, travels as
 * text through the resolver's string formatter, so no parsing or checking of those values happens
 * here. Reordering any write without moving the matching case would load values into the wrong
 * fields without any read error.
 */
using System.Buffers;
using MessagePack;

namespace MessagePack.Formatters.Systems.Persistence.MessagePacks
{
    public sealed class EventFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Systems.Persistence.MessagePacks.Event>
    {

        public void Serialize(ref MessagePackWriter writer, global::Systems.Persistence.MessagePacks.Event value, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNil();
                return;
            }
            global::MessagePack.IFormatterResolver resolver = options.Resolver;
            // The count 9 must match the nine Serialize calls below. MessagePack encodes it as the
            // single byte 0x99.
            writer.WriteArrayHeader(9);
            // Each value is written through the formatter that options.Resolver supplies for
            // string, so the encoding of all nine fields follows that resolver rather than fixed
            // writer calls.
            global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<string>(resolver).Serialize(ref writer, value.CustomerName, options);
            global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<string>(resolver).Serialize(ref writer, value.DateFrom, options);
            global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<string>(resolver).Serialize(ref writer, value.DateTo, options);
            global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<string>(resolver).Serialize(ref writer, value.TimeFrom, options);
            global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<string>(resolver).Serialize(ref writer, value.TimeTo, options);
            global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<string>(resolver).Serialize(ref writer, value.EventName, options);
            global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<string>(resolver).Serialize(ref writer, value.Pax, options);
            global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<string>(resolver).Serialize(ref writer, value.ContactName, options);
            global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<string>(resolver).Serialize(ref writer, value.ContactPhone, options);
        }

        public global::Systems.Persistence.MessagePacks.Event Deserialize(ref MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }
            // DepthStep counts this object toward the nesting limit in options.Security and throws
            // if the limit is exceeded. The matching decrement comes after the loop.
            options.Security.DepthStep(ref reader);
            global::MessagePack.IFormatterResolver resolver = options.Resolver;
            // num comes from the data, not from the nine-field layout. With num 7, only indices 0
            // to 6 are read, and ContactName and ContactPhone keep their constructor values.
            int num = reader.ReadArrayHeader();
            global::Systems.Persistence.MessagePacks.Event eventMessagePack = new global::Systems.Persistence.MessagePacks.Event();
            for (int i = 0; i < num; i++)
            {
                switch (i)
                {
                    case 0:
                        eventMessagePack.CustomerName = global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<string>(resolver).Deserialize(ref reader, options);
                        break;
                    case 1:
                        eventMessagePack.DateFrom = global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<string>(resolver).Deserialize(ref reader, options);
                        break;
                    case 2:
                        eventMessagePack.DateTo = global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<string>(resolver).Deserialize(ref reader, options);
                        break;
                    case 3:
                        eventMessagePack.TimeFrom = global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<string>(resolver).Deserialize(ref reader, options);
                        break;
                    case 4:
                        eventMessagePack.TimeTo = global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<string>(resolver).Deserialize(ref reader, options);
                        break;
                    case 5:
                        eventMessagePack.EventName = global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<string>(resolver).Deserialize(ref reader, options);
                        break;
                    case 6:
                        eventMessagePack.Pax = global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<string>(resolver).Deserialize(ref reader, options);
                        break;
                    case 7:
                        eventMessagePack.ContactName = global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<string>(resolver).Deserialize(ref reader, options);
                        break;
                    case 8:
                        eventMessagePack.ContactPhone = global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<string>(resolver).Deserialize(ref reader, options);
                        break;
                    // Indices 9 and above are skipped one element at a time, so data with more
                    // entries still leaves the reader positioned just after this array.
                    default:
                        reader.Skip();
                        break;
                }
            }
            // Restores the depth raised by DepthStep. This line is reached only when none of the
            // reads above threw.
            reader.Depth--;
            return eventMessagePack;
        }
    }
}
