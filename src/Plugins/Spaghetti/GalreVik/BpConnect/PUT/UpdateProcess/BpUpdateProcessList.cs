/*
 * Root object whose "Vorgang" key holds the BpUpdateProcess entries.
 */
using MessagePack;

namespace Plugins.Spaghetti.GalreVik.BpConnect.PUT.UpdateProcess
{
    [MessagePackObject]
    public struct BpUpdateProcessList
    {
        [Key("Vorgang")]
        public BpUpdateProcess[] Processes;
    }
}
