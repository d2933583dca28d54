/*
 * Converts VenuefinderJson to and from a MessagePack map keyed by strings, so fields are found by
 * name rather than by position and their order in the stream does not matter. Serialize writes
 * each key from a prebuilt byte span and then its value, with strings going through the string
 * formatter from options.Resolver. Deserialize reads each key as raw bytes, picks a case by the
 * key's length, and confirms the exact key before reading the value. Values under keys that match
 * no field are skipped, and fields absent from the map keep 0, false or null.
 */
using System;
using System.Buffers;
using MessagePack;
using MessagePack.Internal;
using Web;


// ReSharper disable once CheckNamespace
namespace MessagePack.Formatters.Web
{
    public sealed class VenuefinderJsonFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Web.VenuefinderJson>
    {
		/// <summary>
		/// Each span holds a key already encoded for WriteRaw, so Serialize copies the bytes as
		/// they are. The longer-key cases in Deserialize reuse the same spans without their first
		/// byte.
		/// </summary>
		private static global::System.ReadOnlySpan<byte> GetSpan_RoomId() => new byte[7] { 166, 114, 111, 111, 109, 73, 100 };
		private static global::System.ReadOnlySpan<byte> GetSpan_Url() => new byte[4] { 163, 117, 114, 108 };
		private static global::System.ReadOnlySpan<byte> GetSpan_Uuid() => new byte[5] { 164, 117, 117, 105, 100 };
		private static global::System.ReadOnlySpan<byte> GetSpan_IsVirtual() => new byte[10] { 169, 105, 115, 86, 105, 114, 116, 117, 97, 108 };
		private static global::System.ReadOnlySpan<byte> GetSpan_AmountSeatsInRoomForType() => new byte[30] { 189, 97, 109, 111, 117, 110, 116, 95, 115, 101, 97, 116, 115, 95, 105, 110, 95, 114, 111, 111, 109, 95, 102, 111, 114, 95, 116, 121, 112, 101 };
		private static global::System.ReadOnlySpan<byte> GetSpan_Seat_Type_Searched() => new byte[19] { 178, 115, 101, 97, 116, 95, 116, 121, 112, 101, 95, 115, 101, 97, 114, 99, 104, 101, 100 };
		private static global::System.ReadOnlySpan<byte> GetSpan_Seat_Amount_Searched() => new byte[21] { 180, 115, 101, 97, 116, 95, 97, 109, 111, 117, 110, 116, 95, 115, 101, 97, 114, 99, 104, 101, 100 };
		private static global::System.ReadOnlySpan<byte> GetSpan_Version_Path() => new byte[13] { 172, 118, 101, 114, 115, 105, 111, 110, 95, 112, 97, 116, 104 };

        public void Serialize(ref MessagePack.MessagePackWriter writer, global::Web.VenuefinderJson value, MessagePack.MessagePackSerializerOptions options)
        {
            if(value == null)
            {
                writer.WriteNil();
                return;
            }
            

            global::MessagePack.IFormatterResolver formatterResolver = options.Resolver;
            // Must equal the eight key/value pairs written below; any other count makes readers
            // take the wrong number of entries from the map.
            var writeCount = 8;
            writer.WriteMapHeader(writeCount);
                writer.WriteRaw(GetSpan_RoomId()); // "roomId"
                writer.Write(value.RoomId);
                writer.WriteRaw(GetSpan_Url()); // "url"
                global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<string>(formatterResolver).Serialize(ref writer, value.Url, options); // string
                writer.WriteRaw(GetSpan_Uuid()); // "uuid"
                global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<string>(formatterResolver).Serialize(ref writer, value.Uuid, options); // string
                writer.WriteRaw(GetSpan_IsVirtual()); // "isVirtual"
                writer.Write(value.IsVirtual);
                writer.WriteRaw(GetSpan_AmountSeatsInRoomForType()); // "amount_seats_in_room_for_type"
                writer.Write(value.AmountSeatsInRoomForType);
                writer.WriteRaw(GetSpan_Seat_Type_Searched()); // "seat_type_searched"
                global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<string>(formatterResolver).Serialize(ref writer, value.Seat_Type_Searched, options); // string
                writer.WriteRaw(GetSpan_Seat_Amount_Searched()); // "seat_amount_searched"
                writer.Write(value.Seat_Amount_Searched);
                writer.WriteRaw(GetSpan_Version_Path()); // "version_path"
                global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<string>(formatterResolver).Serialize(ref writer, value.Version_Path, options); // string
        }

        public global::Web.VenuefinderJson Deserialize(ref MessagePack.MessagePackReader reader, MessagePack.MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
            {
                return null;
            }

            
            // Raises the reader's nesting depth and throws past the configured maximum; Depth--
            // before the return restores it.
            options.Security.DepthStep(ref reader);
            var formatterResolver = options.Resolver;
            var length = reader.ReadMapHeader();

			var roomId = default(int); // int? is not supported
		var url = default(string);
		var uuid = default(string);
		var isVirtual = default(bool); // bool? is not supported
		var amount_seats_in_room_for_type = default(int); // int? is not supported
		var seat_type_searched = default(string);
		var seat_amount_searched = default(int); // int? is not supported
		var version_path = default(string);
			
            for (int i = 0; i < length; i++)
            {
                // Reads only the key's bytes and leaves the reader on its value, so every path
                // below must either read that value or skip it.
                var stringKey = global::MessagePack.Internal.CodeGenHelpers.ReadStringSpan(ref reader);
                switch (stringKey.Length)
                {
                    // Keys whose length or content match no field end up here, including through
                    // the goto default jumps below. Their value is skipped so that the next
                    // iteration starts on a key.
                    default:
                        reader.Skip();
                        continue;
					case 6:
        // The shortest keys are compared in one step: AutomataKeyGen.GetKey packs the key's bytes
        // into a ulong, which is checked against the constant for this field. The same scheme is
        // used for the length 3 and length 4 cases.
        if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) == 110266531409778UL)
        {
            roomId = reader.ReadInt32();
            continue;
        }

        goto default;
					case 3:
        if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) == 7107189UL)
        {
            url = global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<string>(formatterResolver).Deserialize(ref reader, options);
            continue;
        }

        goto default;
					case 4:
        if (global::MessagePack.Internal.AutomataKeyGen.GetKey(ref stringKey) == 1684632949UL)
        {
            uuid = global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<string>(formatterResolver).Deserialize(ref reader, options);
            continue;
        }

        goto default;
					case 9:
        // Longer keys are compared byte by byte with the stored span. Slice(1) drops that span's
        // first byte, so only the key text is compared with what ReadStringSpan returned.
        if (!global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_IsVirtual().Slice(1)))
        {
            goto default;
        }

        isVirtual = reader.ReadBoolean();
        continue;
					case 29:
        if (!global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_AmountSeatsInRoomForType().Slice(1)))
        {
            goto default;
        }

        amount_seats_in_room_for_type = reader.ReadInt32();
        continue;
					case 18:
        if (!global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_Seat_Type_Searched().Slice(1)))
        {
            goto default;
        }

        seat_type_searched = global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<string>(formatterResolver).Deserialize(ref reader, options);
        continue;
					case 20:
        if (!global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_Seat_Amount_Searched().Slice(1)))
        {
            goto default;
        }

        seat_amount_searched = reader.ReadInt32();
        continue;
					case 12:
        if (!global::System.MemoryExtensions.SequenceEqual<byte>(stringKey, GetSpan_Version_Path().Slice(1)))
        {
            goto default;
        }

        version_path = global::MessagePack.FormatterResolverExtensions.GetFormatterWithVerify<string>(formatterResolver).Deserialize(ref reader, options);
        continue;
				}
            }
			
            // Values are copied into a fresh object only after all entries are read. A key that
            // appears twice leaves the value from its last occurrence.
            var ____result = new global::Web.VenuefinderJson(
            );
            ____result.RoomId = roomId;
            ____result.Url = url;
            ____result.Uuid = uuid;
            ____result.IsVirtual = isVirtual;
            ____result.AmountSeatsInRoomForType = amount_seats_in_room_for_type;
            ____result.Seat_Type_Searched = seat_type_searched;
            ____result.Seat_Amount_Searched = seat_amount_searched;
            ____result.Version_Path = version_path;
            reader.Depth--;
            return ____result;
        }
    }

}
