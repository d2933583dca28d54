/*
 * Root container whose "children" key holds the BpStockArticle entries.
 */
using MessagePack;

namespace Plugins.Spaghetti.GalreVik.BpConnect.GET.Stock
{
    [MessagePackObject]
    public struct BpStockArticleList
    {
        [Key("children")] public BpStockArticle[] StockArticles;
    }
}
