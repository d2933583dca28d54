/*
 * MessagePack shape of one article inside a BpEvent; every value, counts and stock included, stays
 * a string, so numeric use needs parsing.
 */
using MessagePack;

namespace Plugins.Spaghetti.GalreVik.BpConnect.GET.Events
{
    [MessagePackObject]
    public struct BpEventArticle
    {
        [Key("@Anzahl")]
        public string Count;
        [Key("@Bestand")]
        public string Stock;
        [Key("@ID")]
        public string ID;
        [Key("@Name")]
        public string Name;
        [Key("@Rest")]
        public string Remaining;
        
        
    }
}
