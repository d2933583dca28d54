using MessagePack;

namespace Plugins.Spaghetti.GalreVik.BpConnect.GET.Process
{
    /// <summary>
    /// The article in a process.
    /// Can be AlvaVo, VRenact, stock and/or service article.
    /// </summary>
    [MessagePackObject]
    public struct BpProcessArticle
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
        
        /// <summary>
        /// UUID is the only key not also found on BpEventArticle. The other five keys are
        /// identical.
        /// </summary>
        [Key("@UUID")]
        public string UUID;
    }
    
}
