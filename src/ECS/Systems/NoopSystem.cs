/*
 * An EntitySystem that adds nothing of its own; it only passes an optional ExecutionOrder to the
 * base.
 */
using Plugins.Spaghetti.GalreVik.TinyECS.Entities;
using Plugins.Spaghetti.GalreVik.TinyECS.Systems;
using Zenject;

namespace ECS.Systems
{
    public class NoopSystem
        : EntitySystem
    {
        [Inject]
        public NoopSystem([InjectOptional] ExecutionOrder order) : base(order)
        {
        }
    }
}
