/*
 * Root container for BpProcess records; Processes is nullable, so check it before iterating.
 */
using MessagePack;

namespace Plugins.Spaghetti.GalreVik.BpConnect.GET.Process
{
    [MessagePackObject]
    public struct BpProcessList
    {
        [Key("children")]
        public BpProcess[]? Processes;
    }
}
