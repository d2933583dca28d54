using MessagePack;

namespace Web 
{
    [MessagePackObject]
    public class VenuefinderJson
    {
        [Key("roomId")] public int RoomId;
        [Key("url")] public string Url;
        [Key("uuid")] public string Uuid;
        [Key("isVirtual")] public bool IsVirtual;
        [Key("amount_seats_in_room_for_type")] public int AmountSeatsInRoomForType;
        [Key("seat_type_searched")] public string Seat_Type_Searched;
        [Key("seat_amount_searched")] public int Seat_Amount_Searched;
        [Key("version_path")] public string Version_Path;
    }
}
