using Plugins.Spaghetti.GalreVik.TinyECS.Entities;

namespace Plugins.Spaghetti.GalreVik.TinyECS.Listeners
{
    // The listener names of the other TinyECS version: Component<T> and Group<,> cast each one to the
    // listener it registers (IAddListenerT11, IUpdateListenerT11, IAddListenerT1212).
    public interface IAddListener<T1> : IAddListenerT11<T1> { }

    public interface IAddListenerT1<T1> : IAddListenerT11<T1> { }

    public interface IAddListenerT2<T1> : IAddListenerT11<T1> { }

    public interface IAddListenerT3<T1> : IAddListenerT11<T1> { }

    public interface IAddListenerT4<T1> : IAddListenerT11<T1> { }

    public interface IAddListener<T1, T2> : IAddListenerT1212<T1, T2>
    {
        void OnAdd(Entity entity, T1 component1, T2 component2);

        void IAddListenerT1212<T1, T2>.OnAddT1212(Entity entity, T1 component1, T2 component2) => OnAdd(entity, component1, component2);
    }

    public interface IUpdateListener<T1> : IUpdateListenerT11<T1> { }

    public interface IUpdateListenerT1<T1> : IUpdateListenerT11<T1> { }

    public interface IUpdateListenerT2<T1> : IUpdateListenerT11<T1> { }

    public interface IUpdateListenerT3<T1> : IUpdateListenerT11<T1> { }

    public interface IUpdateListenerT4<T1> : IUpdateListenerT11<T1> { }
}
