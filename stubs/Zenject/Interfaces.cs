// Stand-in for Zenject's life-cycle and factory interfaces, written from the project's calls.
namespace Zenject
{
	// Initialize() is called once after the context has installed, injected and resolved its NonLazy bindings.
	public interface IInitializable
	{
		void Initialize();
	}

	// Tick() is called every frame (from Update) by the context that binds it.
	public interface ITickable
	{
		void Tick();
	}

	// LateTick() is called every frame (from LateUpdate) by the context that binds it.
	public interface ILateTickable
	{
		void LateTick();
	}

	// FixedTick() is called from FixedUpdate by the context that binds it.
	public interface IFixedTickable
	{
		void FixedTick();
	}

	// LateDispose() is called after every bound System.IDisposable was disposed.
	public interface ILateDisposable
	{
		void LateDispose();
	}

	public interface IInstaller
	{
		bool IsEnabled { get; }
		void InstallBindings();
	}

	public interface IFactory
	{
	}

	public interface IFactory<TValue> : IFactory
	{
		TValue Create();
	}

	public interface IFactory<TParam1, TValue> : IFactory
	{
		TValue Create(TParam1 param);
	}

	public interface IFactory<TParam1, TParam2, TValue> : IFactory
	{
		TValue Create(TParam1 param1, TParam2 param2);
	}

	public interface IFactory<TParam1, TParam2, TParam3, TValue> : IFactory
	{
		TValue Create(TParam1 param1, TParam2 param2, TParam3 param3);
	}

	public interface IFactory<TParam1, TParam2, TParam3, TParam4, TValue> : IFactory
	{
		TValue Create(TParam1 param1, TParam2 param2, TParam3 param3, TParam4 param4);
	}
}
