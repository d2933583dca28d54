/*
 * Root container whose "children" key holds the BpRegisteredArticle entries.
 */
using MessagePack;

namespace Plugins.Spaghetti.GalreVik.BpConnect.GET.RegisteredArticles
{
    [MessagePackObject]
    public struct BpRegisteredArticleList
    {
        [Key("children")]
        public BpRegisteredArticle[] RegisteredArticles;
    }
}
