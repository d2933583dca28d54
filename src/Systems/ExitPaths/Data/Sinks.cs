/*
 * Registry of Sink objects. Add emits on OnAdd every time, even when the sink is already present,
 * while Remove emits nothing. All returns a copied read-only snapshot.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Systems.ExitPaths.Behaviours;
using UniRx;

namespace Systems.ExitPaths.Data
{
    public class Sinks
    {
        private readonly HashSet<Sink> sinks = new HashSet<Sink>();
        private Subject<Sink> onAdd = new Subject<Sink>();

        public IReadOnlyCollection<Sink> All => new ReadOnlyCollection<Sink>(sinks.ToList());
        public IObservable<Sink> OnAdd => onAdd.AsObservable();

        public void Add(Sink sink)
        {
            sinks.Add(sink);
            onAdd.OnNext(sink);
        }

        public void Remove(Sink sink)
        {
            sinks.Remove(sink);
        }
    }
}
