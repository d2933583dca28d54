/*
 * One article within a BpUpdateProcess; it carries count, ID, name and UUID, but no stock or
 * remaining fields.
 */
using MessagePack;

namespace Plugins.Spaghetti.GalreVik.BpConnect.PUT.UpdateProcess
{
    [MessagePackObject]
    public struct BpUpdateProcessArticle
    {
        [Key("Anzahl")]
        public string Count;
        
        [Key("ID")]
        public string ID;
        
        [Key("Name")]
        public string Name;
        
        [Key("UUID")]
        public string UUID;
        


    }
}
