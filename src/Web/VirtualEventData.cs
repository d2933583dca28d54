/*
 * Holds the user name, room, uuid and token; RoomID defaults to -99.
 */
using Newtonsoft.Json;

namespace Web 
{
    public class VirtualEventData
    {
        public string UserName = "";
        public int RoomID = -99;
        public string Uuid = "";
        public string Token = "";
    }
}
