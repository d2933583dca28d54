/*
 * Callback contracts for TinyECS: parameterless hooks for add, remove, update and clear, plus
 * generic add and update listeners that receive an Entity with one to four typed component values.
 * IOnRemoveListener's OnRemove takes nothing, while IRemoveListener's OnRemove takes the Entity. A
 * class implementing both therefore needs two overloads.
 */
using Plugins.Spaghetti.GalreVik.TinyECS.Entities;

namespace Plugins.Spaghetti.GalreVik.TinyECS.Listeners
{
    public interface IOnAddListener
    {
        void OnAdd();
    }
    
    public interface IOnRemoveListener
    {
        void OnRemove();
    }

    public interface IAddListenerT11<T1>
    {
        void OnAddT11(Entity entity, T1 component1);
    }
    
    /// <summary>
    /// Still takes a single component of type T1; only the parameter name marks it as the second
    /// slot, the same for T13 and T14.
    /// </summary>
    public interface IAddListenerT12<T1>
    {
        void OnAddT12(Entity entity, T1 component2);
    }
    
    public interface IAddListenerT13<T1>
    {
        void OnAddT13(Entity entity, T1 component3);
    }
    
    public interface IAddListenerT14<T1>
    {
        void OnAddT14(Entity entity, T1 component4);
    }
    
    public interface IAddListenerT1212<T1, T2>
    {
        void OnAddT1212(Entity entity, T1 component1, T2 component2);
    }

    public interface IAddListenerT1234<T1, T2>
    {
        void OnAddT1234(Entity entity, T1 component3, T2 component4);
    }

    public interface IAddListenerT123123<T1, T2, T3>
    {
        void OnAddT123123(Entity entity, T1 component1, T2 component2, T3 component3);
    }
    
    /// <summary>
    /// Its method reuses the name OnAddT123123 but takes four components, so it overloads rather
    /// than clashes with IAddListenerT123123's method.
    /// </summary>
    public interface IAddListenerT12341234<T1, T2, T3, T4>
    {
        void OnAddT123123(Entity entity, T1 component1, T2 component2, T3 component3, T4 component4);
    }
    
    public interface IUpdateListenerT11<T1>
    {
        void OnUpdateT11(Entity entity, T1 component1);
    }
    
    public interface IUpdateListenerT12<T1>
    {
        void OnUpdateT12(Entity entity, T1 component2);
    }
    
    public interface IUpdateListenerT13<T1>
    {
        void OnUpdateT13(Entity entity, T1 component3);
    }
    
    public interface IUpdateListenerT14<T1>
    {
        void OnUpdateT14(Entity entity, T1 component4);
    }
    
    public interface IUpdateListenerT1234<T1, T2>
    {
        void OnUpdateT1234(Entity entity, T1 component1, T2 component2);
    }
    
    public interface IUpdateListenerT1212<T1, T2>
    {
        
        /// <summary>
        /// This method has the same name and parameter list as IUpdateListenerT1234's, so with
        /// matching type arguments one public method implements both interfaces and receives calls
        /// made through either.
        /// </summary>
        void OnUpdateT1234(Entity entity, T1 component1, T2 component2);
    }

    public interface IUpdateListenerT123123<T1, T2, T3>
    {
        void OnUpdateT123123(Entity entity, T1 component1, T2 component2, T3 component3);
    }
    
    public interface IUpdateListenerT12341234<T1, T2, T3, T4>
    {
        void OnUpdateT123123(Entity entity, T1 component1, T2 component2, T3 component3, T4 component4);
    }

    
    public interface IOnUpdateListener
    {
        void OnUpdate();
    }

    public interface IRemoveListener
    {
        void OnRemove(Entity entity);
    }
    
    
    public interface IClearListener
    {
        void OnClear();
    }

}
