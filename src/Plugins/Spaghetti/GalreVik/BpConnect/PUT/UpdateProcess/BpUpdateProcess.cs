/*
 * MessagePack shape of one process update: the BpProcess keys without "@" prefix or variant, with
 * articles under "Artikel" instead of "children".
 */
using MessagePack;

namespace Plugins.Spaghetti.GalreVik.BpConnect.PUT.UpdateProcess
{
    [MessagePackObject]
    public struct BpUpdateProcess
    {
        [Key("Event_ID")]
        public string EventID;
        [Key("VG_Datum")]
        public string ProcessDate;
        [Key("VG_Name")]
        public string ProcessName;
        
        [Key("VG_Typ")]
        public string ProcessType;
        
        [Key("Artikel")]
        public BpUpdateProcessArticle[] Articles;
    }
}
