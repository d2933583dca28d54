/*
 * MessagePack shape of one process: owning event ID, date, name, type and variant as strings under
 * "@"-prefixed keys, with its BpProcessArticle entries under "children".
 */
using MessagePack;

namespace Plugins.Spaghetti.GalreVik.BpConnect.GET.Process
{
    [MessagePackObject]
    public struct BpProcess
    {
        [Key("@Event_ID")]
        public string EventID;
        [Key("@VG_Datum")]
        public string ProcessDate;
        [Key("@VG_Name")]
        public string ProcessName;
        [Key("@VG_Typ")]
        public string ProcessType;
        [Key("@VG_Variante")]
        public string VariantIndex;
        
        [Key("children")]
        public BpProcessArticle[] Articles;
    }
}
