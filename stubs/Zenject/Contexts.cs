// Stand-in for Zenject's contexts (Context, ProjectContext, SceneContext) and their kernel, written from the project's calls.
// Run() does what Zenject does when a scene starts: make the container, install, inject, resolve the NonLazy
// bindings, call Initialize; a MonoKernel on the context's GameObject then calls Tick/LateTick/FixedTick every
// frame; destroying the context (or Dispose()) disposes what it bound.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
	public abstract class Context : MonoBehaviour
	{
		List<ITickable> tickables = new List<ITickable>();
		List<ILateTickable> lateTickables = new List<ILateTickable>();
		List<IFixedTickable> fixedTickables = new List<IFixedTickable>();
		List<IDisposable> disposables = new List<IDisposable>();
		List<ILateDisposable> lateDisposables = new List<ILateDisposable>();

		// The installers, run in this order: NormalInstallers, NormalInstallerTypes (made by the container),
		// ScriptableObjectInstallers, Installers (MonoInstallers), then InstallMethods.
		public List<InstallerBase> NormalInstallers { get; set; } = new List<InstallerBase>();
		public List<Type> NormalInstallerTypes { get; set; } = new List<Type>();
		public List<ScriptableObjectInstaller> ScriptableObjectInstallers { get; set; } = new List<ScriptableObjectInstaller>();
		public List<MonoInstaller> Installers { get; set; } = new List<MonoInstaller>();
		// Extra bindings given as code (not a Zenject member; for the player and tests).
		public List<Action<DiContainer>> InstallMethods { get; set; } = new List<Action<DiContainer>>();

		public DiContainer Container { get; private set; }
		public bool HasInstalled { get; private set; }
		public bool HasInitialized { get; private set; }
		public bool IsDisposed { get; private set; }

		protected abstract DiContainer CreateContainer();

		protected abstract IEnumerable<MonoBehaviour> GetInjectableMonoBehaviours();

		protected void RunContext()
		{
			if (HasInstalled)
				return;
			HasInstalled = true;
			Container = CreateContainer();
			Container.Bind<Context>().FromInstance(this);
			Container.Bind(GetType()).FromInstance(this);

			foreach (InstallerBase installer in NormalInstallers)
				RunInstaller(installer ?? throw new ZenjectException(name + ": a null entry in NormalInstallers"));
			foreach (Type type in NormalInstallerTypes)
				RunInstaller((IInstaller)Container.Instantiate(type));
			foreach (ScriptableObjectInstaller installer in ScriptableObjectInstallers)
				RunInstaller(installer ?? throw new ZenjectException(name + ": a null entry in ScriptableObjectInstallers"));
			foreach (MonoInstaller installer in Installers)
				RunInstaller(installer ?? throw new ZenjectException(name + ": a null entry in Installers"));
			foreach (Action<DiContainer> method in InstallMethods)
				method(Container);
			Container.FlushBindings();

			foreach (MonoBehaviour behaviour in GetInjectableMonoBehaviours().ToList())
				if (!(behaviour is Context) && !(behaviour is MonoKernel))
					Container.InjectIfNeeded(behaviour);

			Container.ResolveRoots();

			tickables = Container.ResolveAllLocal<ITickable>();
			lateTickables = Container.ResolveAllLocal<ILateTickable>();
			fixedTickables = Container.ResolveAllLocal<IFixedTickable>();
			disposables = Container.ResolveAllLocal<IDisposable>();
			lateDisposables = Container.ResolveAllLocal<ILateDisposable>();
			List<IInitializable> initializables = Container.ResolveAllLocal<IInitializable>();

			gameObject.AddComponent<MonoKernel>().Context = this;

			foreach (IInitializable initializable in initializables)
				Guard(initializable.Initialize);
			HasInitialized = true;
		}

		void RunInstaller(IInstaller installer)
		{
			if (installer is Behaviour behaviour && !behaviour.enabled)
				return;
			Container.Inject(installer);
			if (installer.IsEnabled)
				installer.InstallBindings();
		}

		static void Guard(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		internal void TickAll()
		{
			if (IsDisposed)
				return;
			foreach (ITickable t in tickables.ToArray())
				Guard(t.Tick);
		}

		internal void LateTickAll()
		{
			if (IsDisposed)
				return;
			foreach (ILateTickable t in lateTickables.ToArray())
				Guard(t.LateTick);
		}

		internal void FixedTickAll()
		{
			if (IsDisposed)
				return;
			foreach (IFixedTickable t in fixedTickables.ToArray())
				Guard(t.FixedTick);
		}

		// Calls Dispose on every System.IDisposable bound here, then LateDispose on every ILateDisposable.
		public virtual void Dispose()
		{
			if (IsDisposed || !HasInstalled)
				return;
			IsDisposed = true;
			foreach (IDisposable d in disposables)
				Guard(d.Dispose);
			foreach (ILateDisposable d in lateDisposables)
				Guard(d.LateDispose);
		}

		void OnDestroy()
		{
			Dispose();
		}
	}

	// The project-wide context: its container is the parent of every SceneContext's container.
	public class ProjectContext : Context
	{
		static ProjectContext instance;

		public static bool HasInstance => instance != null;

		// The ProjectContext of the program (the last one made); made and run here if there is none, and run
		// here if it has not run yet, as in Zenject.
		public static ProjectContext Instance
		{
			get
			{
				if (instance == null)
					instance = FindObjectOfType<ProjectContext>(true);
				if (instance == null)
					instance = new GameObject("ProjectContext").AddComponent<ProjectContext>();
				if (!instance.HasInstalled)
					instance.Run();
				return instance;
			}
		}

		void Awake()
		{
			instance = this;
		}

		public void Run()
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
			RunContext();
		}

		protected override DiContainer CreateContainer()
		{
			return new DiContainer { DefaultParent = transform, ContextTransform = transform };
		}

		protected override IEnumerable<MonoBehaviour> GetInjectableMonoBehaviours()
		{
			return DiContainer.InjectableBehaviours(gameObject);
		}

		public override void Dispose()
		{
			base.Dispose();
			if (ReferenceEquals(instance, this))
				instance = null;
		}
	}

	// A scene's context: its container's parent is the ProjectContext's container.
	public class SceneContext : Context
	{
		// The parent context; ProjectContext.Instance when not set.
		public ProjectContext ProjectContext { get; set; }

		public void Run()
		{
			ProjectContext project = ProjectContext != null ? ProjectContext : ProjectContext.Instance;
			if (!project.HasInstalled)
				project.Run();
			ProjectContext = project;
			RunContext();
		}

		protected override DiContainer CreateContainer()
		{
			return new DiContainer(ProjectContext.Container) { ContextTransform = transform };
		}

		// Every MonoBehaviour in the scene, active or not, except those under a ProjectContext.
		protected override IEnumerable<MonoBehaviour> GetInjectableMonoBehaviours()
		{
			var projectRoots = new HashSet<Transform>(FindObjectsOfType<ProjectContext>(true).Select(p => p.transform.root));
			return FindObjectsOfType<MonoBehaviour>(true).Where(mb => !projectRoots.Contains(mb.transform.root));
		}
	}

	// Added to a context's GameObject by Run(): ticks what the context bound.
	public sealed class MonoKernel : MonoBehaviour
	{
		internal Context Context;

		void Update()
		{
			if (Context != null)
				Context.TickAll();
		}

		void LateUpdate()
		{
			if (Context != null)
				Context.LateTickAll();
		}

		void FixedUpdate()
		{
			if (Context != null)
				Context.FixedTickAll();
		}
	}
}
