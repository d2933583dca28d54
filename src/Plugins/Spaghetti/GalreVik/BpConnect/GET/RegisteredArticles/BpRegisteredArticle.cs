/*
 * MessagePack shape of one registered article: stock, ID, name and net sale price, all kept as
 * strings.
 */
using MessagePack;

namespace Plugins.Spaghetti.GalreVik.BpConnect.GET.RegisteredArticles
{
    [MessagePackObject]
    public struct BpRegisteredArticle
    {
        [Key("@Bestand")]
        public string Bestand;
        [Key("@ID")]
        public string ID;
        [Key("@Name")]
        public string ArticleName;
        [Key("@VKnetto")]
        public string PriceNet;
    }
}
