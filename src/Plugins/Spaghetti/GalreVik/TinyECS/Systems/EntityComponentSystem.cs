using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zenject;

namespace Plugins.Spaghetti.GalreVik.TinyECS.Systems
{
    /// <summary>
    /// Runs the entity systems each frame: the phases Read, ExecuteEarly, Execute, ExecuteLate and Write one after the
    /// other, in each phase the systems from lower to higher order. A reactive step runs only when its system reports
    /// it triggered; the parallel steps of one order run side by side, after the plain steps of that order.
    /// </summary>
    public class EntityComponentSystem : ITickable
    {
        private readonly List<(EntitySystem[][] orders, Action<EntitySystem> step, Action<EntitySystem> parallel)> phases;

        [Inject]
        public EntityComponentSystem([InjectOptional] List<EntitySystem> systems)
        {
            systems ??= new List<EntitySystem>();
            phases = new List<(EntitySystem[][], Action<EntitySystem>, Action<EntitySystem>)>
            {
                Phase(systems, s => s.Order.Read, s =>
                {
                    (s as IRead)?.Read();
                    if (s is IReadReactive r && r.TriggeredRead()) r.ReadReactive();
                }, s =>
                {
                    if (s is IReadParallel p && p.TriggeredReadParallel()) p.ReadParallel();
                    if (s is IReadReactiveParallel r && r.TriggeredReadParallel()) r.ReadReactiveParallel();
                }),
                Phase(systems, s => s.Order.ExecuteEarly, s =>
                {
                    (s as IExecuteEarly)?.ExecuteEarly();
                    if (s is IExecuteEarlyReactive r && r.TriggeredExecuteEarly()) r.ExecuteEarlyReactive();
                }, s =>
                {
                    if (s is IExecuteEarlyParallel p && p.TriggeredExecuteEarlyParallel()) p.ExecuteEarlyParallel();
                    if (s is IExecuteEarlyReactiveParallel r && r.TriggeredExecuteEarlyParallel()) r.ExecuteEarlyReactiveParallel();
                }),
                Phase(systems, s => s.Order.Execute, s =>
                {
                    (s as IExecute)?.Execute();
                    if (s is IExecuteReactive r && r.TriggeredExecute()) r.ExecuteReactive();
                }, s =>
                {
                    if (s is IExecuteParallel p && p.TriggeredExecuteParallel()) p.ExecuteParallel();
                    if (s is IExecuteReactiveParallel r && r.TriggeredExecuteParallel()) r.ExecuteReactiveParallel();
                }),
                Phase(systems, s => s.Order.ExecuteLate, s =>
                {
                    (s as IExecuteLate)?.ExecuteLate();
                    if (s is IExecuteLateReactive r && r.TriggeredExecuteLate()) r.ExecuteLateReactive();
                }, s =>
                {
                    if (s is IExecuteLateParallel p && p.TriggeredExecuteLateParallel()) p.ExecuteLateParallel();
                    if (s is IExecuteLateReactiveParallel r && r.TriggeredExecuteLateParallel()) r.ExecuteLateReactiveParallel();
                }),
                Phase(systems, s => s.Order.Write, s =>
                {
                    (s as IWrite)?.Write();
                    if (s is IWriteReactive r && r.TriggeredWrite()) r.WriteReactive();
                }, s =>
                {
                    if (s is IWriteParallel p && p.TriggeredWriteParallel()) p.WriteParallel();
                    if (s is IWriteReactiveParallel r && r.TriggeredWriteParallel()) r.WriteReactiveParallel();
                })
            };
        }

        // the systems grouped by their order in the phase, lower orders first
        private static (EntitySystem[][], Action<EntitySystem>, Action<EntitySystem>) Phase(
            IEnumerable<EntitySystem> systems, Func<EntitySystem, int> order, Action<EntitySystem> step, Action<EntitySystem> parallel)
        {
            return (systems.Distinct().GroupBy(order).OrderBy(g => g.Key).Select(g => g.ToArray()).ToArray(), step, parallel);
        }

        public void Tick()
        {
            foreach (var (orders, step, parallel) in phases)
            {
                foreach (var systems in orders)
                {
                    foreach (var system in systems)
                        step(system);
                    Parallel.ForEach(systems, parallel);
                }
            }
        }
    }
}
