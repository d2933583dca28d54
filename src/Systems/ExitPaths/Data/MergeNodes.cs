/*
 * Keeps a set of MergeNode objects next to a dictionary that maps each node to the Source it was
 * registered with, and announces each addition through a UniRx subject. Add and Remove update both
 * collections together, and Remove and ClearAll also destroy Unity game objects. All and
 * MergeNodeSources return fresh read-only wrappers, so All is a copy taken at call time and does
 * not track later changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Systems.ExitPaths.Behaviours;
using UniRx;
using Object = UnityEngine.Object;

namespace Systems.ExitPaths.Data
{
    public class MergeNodes
    {
        private readonly HashSet<MergeNode> mergeNodes = new HashSet<MergeNode>();
        private readonly Subject<MergeNode> onAdd = new Subject<MergeNode>();
        private readonly Dictionary<MergeNode, Source> mergeNodeSources = new Dictionary<MergeNode, Source>();

        public IReadOnlyCollection<MergeNode> All => new ReadOnlyCollection<MergeNode>(mergeNodes.ToList());
        public IObservable<MergeNode> OnAdd => onAdd.AsObservable();
        public IReadOnlyDictionary<MergeNode, Source> MergeNodeSources => new ReadOnlyDictionary<MergeNode, Source>(mergeNodeSources);

        public void Add(MergeNode mergeNode, Source source)
        {
            mergeNodes.Add(mergeNode);
            // Dictionary.Add throws on a duplicate key after HashSet.Add has silently ignored the
            // repeat, so adding the same node twice throws before OnAdd fires and leaves both
            // collections unchanged.
            mergeNodeSources.Add(mergeNode, source);
            onAdd.OnNext(mergeNode);
        }
        
        /// <summary>
        /// A linear scan over the node's own Source property, not the mergeNodeSources map; it
        /// returns the first match in set order, or null when none matches.
        /// </summary>
        public MergeNode Get(Source source)
        {
            foreach (var mergeNode in mergeNodes)
            {
                if (mergeNode.Source == source)
                {
                    return mergeNode;
                }
            }

            return null;
        }

        public void Remove(MergeNode mergeNode)
        {
            mergeNodes.Remove(mergeNode);
            mergeNodeSources.Remove(mergeNode);
            // Destroys only the node's container object; the caller decides whether the source
            // object goes too, as ClearAll does.
            Object.Destroy(mergeNode.ContainerGo);
        }

        public void ClearAll()
        {
            // Iterates a ToArray snapshot because Remove changes the set during the loop. Nodes
            // whose Source or transform is null are skipped and stay registered.
            foreach (var mergeNode in mergeNodes.ToArray())
            {
                if (mergeNode?.Source != null && mergeNode.Source.transform != null)
                {
                    Object.Destroy(mergeNode.Source.transform.gameObject);
                    Remove(mergeNode);
                }
            }
        }
    }
}
