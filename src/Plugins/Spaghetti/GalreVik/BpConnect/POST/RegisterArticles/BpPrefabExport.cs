/*
 * MessagePack shape of one article entry for registration; unlike the GET types, its keys carry no
 * "@" prefix.
 */
using MessagePack;

namespace Plugins.Spaghetti.GalreVik.BpConnect.POST.RegisterArticles
{
    [MessagePackObject]
    public struct BpPrefabExport
    {
        [Key("ID")]
        public string ID;
        [Key("Kategorie")]
        public string Category;
        
        [Key("Name")]
        public string Name;
        [Key("UUID")]
        public string UUID;
        
    }
}
