/*
 * MessagePack shape of one event: string attributes stored under "@"-prefixed keys, plus the
 * event's articles nested under "children" like the list types.
 */
using MessagePack;

namespace Plugins.Spaghetti.GalreVik.BpConnect.GET.Events
{
    [MessagePackObject]
    public struct BpEvent
    {
        [Key("@Anlass")]
        public string Reason;
        [Key("@Datum")]
        public string Date;
        [Key("@ID")]
        public string ID;
        [Key("@AlvaVo-VA")]

        public string IsAlvaVoEvent;
        [Key("@Veranstalter")]
        public string Host;
        

        [Key("children")]
        public BpEventArticle[] Articles;
    }
}
