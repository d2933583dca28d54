/*
 * Root container whose "children" key holds the BpEvent records.
 */
using MessagePack;

namespace Plugins.Spaghetti.GalreVik.BpConnect.GET.Events
{
    [MessagePackObject]
    public struct BpEventList
    {
        [Key("children")] public BpEvent[] Events;
    }
}
