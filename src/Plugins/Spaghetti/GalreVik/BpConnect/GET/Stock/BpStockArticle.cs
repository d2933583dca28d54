/*
 * MessagePack shape of one stock article: the BpRegisteredArticle keys plus "@Rest", all kept as
 * strings.
 */
using MessagePack;

namespace Plugins.Spaghetti.GalreVik.BpConnect.GET.Stock
{
    [MessagePackObject]
    public struct BpStockArticle
    {
        [Key("@Bestand")] 
        public string Stock;
        [Key("@ID")] public string ID;
        [Key("@Name")] public string Name;
        [Key("@Rest")] public string Remaining;
        [Key("@VKnetto")] public string PriceNet;
    }
}
