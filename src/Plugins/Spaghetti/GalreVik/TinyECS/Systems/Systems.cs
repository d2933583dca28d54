/*
 * System contracts for TinyECS, split into five phases: Read, ExecuteEarly, Execute, ExecuteLate
 * and Write. Each phase comes as a plain, parallel, reactive and reactive-parallel interface.
 * Every variant except the plain one pairs its work method with a bool Triggered… method.
 * ExecutionOrder holds one sort key per phase.
 */
namespace Plugins.Spaghetti.GalreVik.TinyECS.Systems
{
    /// <summary>
    /// Update order for systems.
    /// The systems are executed in lower to higher order.
    /// Order for systems with the same order is not predictable.
    /// </summary>
    public struct ExecutionOrder
    {
        /// <summary>
        /// One independent key per phase, so a system can run early in Read yet late in Write;
        /// fields left at the default 0 tie with each other.
        /// </summary>
        public int Read;
        public int ExecuteEarly;
        public int Execute;
        public int ExecuteLate;
        public int Write;

    }
    
    public interface IWrite
    {
        void Write();
    }
    /// <summary>
    /// TriggeredWriteParallel is also declared by IWriteReactiveParallel, so a class implementing
    /// both shares one method; the same holds for each phase's parallel and reactive-parallel pair.
    /// </summary>
    public interface IWriteParallel
    {
        void WriteParallel();
        bool TriggeredWriteParallel();
    }
        
    public interface IWriteReactive
    {
        void WriteReactive();
        bool TriggeredWrite();
    }
        
    /// <summary>
    /// Its trigger method differs from IWriteReactive's TriggeredWrite, so a system implementing
    /// both reactive forms must answer two separate trigger queries.
    /// </summary>
    public interface IWriteReactiveParallel
    {
        void WriteReactiveParallel();
        bool TriggeredWriteParallel();
    }
        
    public interface IRead
    {
        void Read();
    }

    public interface IReadParallel
    {
        void ReadParallel();
        bool TriggeredReadParallel();
    }
        
    public interface IReadReactive
    {
        void ReadReactive();
        bool TriggeredRead();
    }
        
    public interface IReadReactiveParallel
    {
        void ReadReactiveParallel();
        bool TriggeredReadParallel();
    }
        
    public interface IExecute
    {
        void Execute();
    }
        
    public interface IExecuteParallel
    {
        void ExecuteParallel();
        bool TriggeredExecuteParallel();
    }
        
    public interface IExecuteReactive
    {
        void ExecuteReactive();
        bool TriggeredExecute();
    }
        
    public interface IExecuteReactiveParallel
    {
        void ExecuteReactiveParallel();
        bool TriggeredExecuteParallel();
    }
        
    public interface IExecuteEarly
    {
        void ExecuteEarly();
    }
        
    public interface IExecuteEarlyParallel
    {
        void ExecuteEarlyParallel();
        bool TriggeredExecuteEarlyParallel();
    }
        
    public interface IExecuteEarlyReactive
    {
        void ExecuteEarlyReactive();
        bool TriggeredExecuteEarly();
    }
        
    public interface IExecuteEarlyReactiveParallel
    {
        void ExecuteEarlyReactiveParallel();
        bool TriggeredExecuteEarlyParallel();
    }
        
    public interface IExecuteLate
    {
        void ExecuteLate();
    }
        
    public interface IExecuteLateParallel
    {
        void ExecuteLateParallel();
        bool TriggeredExecuteLateParallel();
    }
        
    public interface IExecuteLateReactive
    {
        void ExecuteLateReactive();
        bool TriggeredExecuteLate();
    }
        
    public interface IExecuteLateReactiveParallel
    {
        void ExecuteLateReactiveParallel();
        bool TriggeredExecuteLateParallel();
    }
}
