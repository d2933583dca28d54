/*
 * Recursive name/value node: each node's nullable Children array holds further nodes, forming a
 * tree of any depth.
 */
using MessagePack;

namespace Plugins.Spaghetti.GalreVik.BpConnect
{
    [MessagePackObject]
    public struct NestedKeyValuePair
    {
        [Key("name")]
        public string Name;
        
        [Key("value")]
        public string Value;
        
        [Key("children")]
        public NestedKeyValuePair[]? Children;
    }
}
