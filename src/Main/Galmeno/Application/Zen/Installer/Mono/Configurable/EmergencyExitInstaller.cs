/*
 * Configures the dependency-injection container for the emergency exit path system from an asset
 * whose prefab and rule-set references are set in the inspector. InstallBindings registers solver,
 * visualizer and UI singletons, pools for exit buttons and source icons, one AstarPath built from
 * a prefab, a Recast navigation graph and path modifiers. It also registers a chain of factories:
 * a graph yields GraphRequester and PathSearcher objects, a PathSearcher with a SourceSink yields
 * a SourceSinkSearch, and an ISourceSinkSearch yields a Request.
 */
using Systems.ExitPaths.Graphs;
using Systems.ExitPaths.RuleSet;
using Systems.ExitPaths;
using Systems.ExitPaths.Visualization;
using Systems.TopPanels.PanelEntries.EmergenyExit;
using Systems.ExitPaths.Adapter;
using UI.Toolbar;
using Pathfinding;
using UnityEngine;
using UnityEngine.Serialization;
using Zenject;
using Systems.ExitPaths.Data;
using Systems.ExitPaths.Controller;
using Systems.ExitPaths.PostProcessing;

namespace Main.Galmeno.Application.Zen.Installer.Mono.Configurable
{
	[CreateAssetMenu(fileName = "EmergencyExitInstaller", menuName = "GoinPlaces/Installers/Emergency Exit Installer")]
	public class EmergencyExitInstaller : ScriptableObjectInstaller<EmergencyExitInstaller>
	{
		[SerializeField, Tooltip("Drag the Scripts.Systems.EmergencyExit.Prefabs.AstarPath prefab here")]
		private AstarPath AstarPathPrefab;


		[SerializeField, Tooltip("Drag the resources/ui/pathfinding/exitbuttonworld prefab here")]
		[FormerlySerializedAs("ExitButtonPrefab")]
		private EmergencyExitButton EmergencyExitButtonPrefab;


		[SerializeField, Tooltip("Drag the resources/ui/pathfinding/sourceIcon prefab here")]
		[FormerlySerializedAs("SourceIcon")]
		private GameObject SourceIconPrefab;

		[SerializeField, Tooltip("Drag the Rulset Container here")]
		private RuleSetsContainer RuleSetContainer;


		public override void InstallBindings ()
		{
			InstallSystems();
			InstallMemoryPools();
			InstallAstarPath();
			InstallGraphs();
			InstallPathModifier();
			InstallFactories();
			InstallRuleset();
		}

		private void InstallSystems ()
		{
			// NonLazy creates the solver when the container is built rather than on first
			// injection, and the binding is also copied into every subcontainer.
			Container.Bind<SolverSimple>().AsSingle().CopyIntoAllSubContainers().NonLazy();
			Container.Bind<MergerSimple>().AsSingle();
			Container.Bind<EmergencyExitUISystem>().AsSingle();
			Container.Bind<Visualizer>().AsSingle().CopyIntoAllSubContainers();
			Container.Bind<PostProcessor>().AsSingle();
			Container.Bind<Sinks>().AsSingle();
			Container.Bind<Sources>().AsSingle();
			Container.Bind<PathLines>().AsSingle();
			Container.Bind<PathIcons>().AsSingle();
			Container.Bind<MergeNodes>().AsSingle();
		}

		private void InstallMemoryPools ()
		{
			// The pool instantiates the prefab whenever it needs a new item, renames it and
			// parents it under a root object named UI_ExitButtons.
			Container.BindMemoryPool<EmergencyExitButton, EmergencyExitButton.Pool>()
				.FromComponentInNewPrefab(EmergencyExitButtonPrefab).WithGameObjectName("ExitButton")
				.UnderTransformGroup("UI_ExitButtons");
			Container.BindMemoryPool<SourceIcon, SourceIcon.Pool>()
				.FromComponentInNewPrefab(SourceIconPrefab).WithGameObjectName("SourceIcon")
				.UnderTransformGroup("UI_SourceIcons");
		}

		private void InstallAstarPath ()
		{
			// NonLazy instantiates the prefab during container startup; the modifier bindings
			// below read components from this same instance.
			Container.Bind<AstarPath>()
				.FromComponentInNewPrefab(AstarPathPrefab)
				.WithGameObjectName("AstarPath")
				.UnderTransformGroup("EmergencyExitSystem")
				.AsSingle().NonLazy();
			Container.Bind<AstarPathDecorator>().AsSingle();
		}

		private void InstallGraphs ()
		{
			Container.Bind<IGraphController>().To<RecastGraphController>().AsSingle();
			Container.Bind<INavigationGraphAsync>().To<RecastNavigationGraph>().AsSingle();
			// Create(settings) is routed through ConcreteFactory and builds graphs separate from
			// the single RecastNavigationGraph bound to INavigationGraphAsync above.
			Container.BindFactory<NavigationGraphSettings, RecastNavigationGraph, RecastNavigationGraph.Factory>().
				FromFactory<RecastNavigationGraph.ConcreteFactory>();
		}

		private void InstallPathModifier ()
		{
			// ClosestOnNode on both ends places the path's start and end at the closest point on
			// the first and last node.
			var startEndModifier = new StartEndModifier()
			{
				exactStartPoint = StartEndModifier.Exactness.ClosestOnNode,
				exactEndPoint = StartEndModifier.Exactness.ClosestOnNode
			};
			Container.Bind<StartEndModifier>().FromInstance(startEndModifier).AsSingle();
			// Resolves the AstarPath instance and takes the component from its GameObject, so the
			// AstarPath prefab must carry a SimpleSmoothModifier and a FunnelModifier.
			Container.Bind<SimpleSmoothModifier>().FromResolveGetter<AstarPath>(x => x.GetComponent<SimpleSmoothModifier>());
			Container.Bind<FunnelModifier>().FromResolveGetter<AstarPath>(x => x.GetComponent<FunnelModifier>());
		}

		private void InstallFactories ()
		{
			// In each factory the leading generic arguments are the Create parameters and the next
			// one is the product.
			Container.BindFactory<ISourceSinkSearch, Request, Request.Factory>();
			Container.BindFactory<PathSearcher,SourceSink, SourceSinkSearch, SourceSinkSearch.Factory>();
			Container.BindFactory<INavigationGraphAsync, GraphRequester, GraphRequester.Factory>();
			Container.BindFactory<INavigationGraphAsync, PathSearcher, PathSearcher.Factory>();
		}
		
		private void InstallRuleset()
		{
			// Initialize runs now, during binding, before anything is resolved; the field must be
			// assigned on the asset or this call throws a NullReferenceException.
			RuleSetContainer.Initialize();
			Container.Bind<RuleSetsContainer>().FromInstance(RuleSetContainer).AsSingle().NonLazy();
		}

	}
}
