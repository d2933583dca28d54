/*
 * Root object whose "articles" key holds the BpPrefabExport entries; the array may be null.
 */
using MessagePack;

namespace Plugins.Spaghetti.GalreVik.BpConnect.POST.RegisterArticles
{
    [MessagePackObject]
    public struct BpPrefabExportList
    {
        [Key("articles")]
        public BpPrefabExport[]? Articles;
    }
}
