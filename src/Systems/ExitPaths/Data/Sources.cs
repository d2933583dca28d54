/*
 * Registry of Source objects. Add emits on OnAdd every time, even for a source already in the set,
 * while Remove removes silently. All returns a copied read-only snapshot, not a live view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Systems.ExitPaths.Behaviours;
using Systems.ExitPaths.Paths;
using UniRx;

namespace Systems.ExitPaths.Data
{
    public class Sources
    {
        private readonly HashSet<Source> sources = new HashSet<Source>();
        private readonly Subject<Source> onAdd = new Subject<Source>();

        public IReadOnlyCollection<Source> All => new ReadOnlyCollection<Source>(sources.ToList());
        public IObservable<Source> OnAdd => onAdd.AsObservable();

        public void Add(Source source)
        {
            sources.Add(source);
            onAdd.OnNext(source);
        }

        public void Remove(Source source)
        {
            sources.Remove(source);
        }
    }
}
