namespace Plugins.Spaghetti.GalreVik.TinyECS.Systems
{
    /// <summary>
    /// Base of the systems that EntityComponentSystem runs each frame, in their ExecutionOrder: the system implements
    /// the phase interfaces (IRead, IExecuteReactive, IWrite, ...) it takes part in.
    /// </summary>
    public abstract class EntitySystem
    {
        public readonly ExecutionOrder Order;

        protected EntitySystem(ExecutionOrder order)
        {
            Order = order;
        }
    }
}
