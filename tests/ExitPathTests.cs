using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using Pathfinding;
using Systems.ExitPaths;
using Systems.ExitPaths.Adapter;
using Systems.ExitPaths.Behaviours;
using Systems.ExitPaths.Controller;
using Systems.ExitPaths.Data;
using Systems.ExitPaths.Graphs;
using Systems.ExitPaths.Paths;
using Systems.ExitPaths.PostProcessing;
using Systems.ExitPaths.Tracer;
using Systems.ExitPaths.Visualization;
using Systems.TopPanels.PanelEntries.EmergenyExit;
using UniRx;
using UnityEngine;
using Xunit;
using Zenject;

namespace Galmeno.Tests
{
	// J24/J25: emergency exit paths in a 60 m x 10 m room with a wall across most of it at x = 20, two exits at x = 0.
	public class ExitPathTests : IDisposable
	{
		// Until RecastNavigationGraph (waits for Infrastructure.Layers.Mask) and RecastGraphController (waits for SceneSystem)
		// are in the build: one graph per agent radius, set up as RecastNavigationGraph.ConcreteFactory sets it up.
		class RecastGraphs : IGraphController
		{
			[Inject] AstarPathDecorator astar;
			readonly Dictionary<NavigationGraphSettings, INavigationGraphAsync> graphs = new Dictionary<NavigationGraphSettings, INavigationGraphAsync>();

			public UniTask<INavigationGraphAsync> GetGraphAsync(NavigationGraphSettings settings)
			{
				if (!graphs.ContainsKey(settings))
				{
					var g = (RecastGraph)astar.Data.AddGraph(typeof(RecastGraph));
					g.mask = 1 << LayerMask.NameToLayer("Obstacles");
					g.rasterizeColliders = true;
					g.SnapForceBoundsToScene();
					g.forcedBoundsSize = Vector3.Scale(g.forcedBoundsSize * 1.1f, new Vector3(1, 3, 1));
					g.forcedBoundsCenter = new Vector3(g.forcedBoundsCenter.x, 0.01f, g.forcedBoundsCenter.z);
					g.cellSize = 0.04f;
					g.characterRadius = Mathf.Max(0.04f, settings.AgentRadius);
					g.walkableHeight = 1f;
					g.walkableClimb = 0.1f;
					g.Scan();
					graphs[settings] = new Graph { G = g, S = settings };
				}
				return UniTask.FromResult(graphs[settings]);
			}

			class Graph : INavigationGraphAsync
			{
				public RecastGraph G;
				public NavigationGraphSettings S;
				public UniTask UpdateAsync() => UniTask.CompletedTask;
				public UniTask UpdateAsync(Bounds b) => UniTask.CompletedTask;
				public UniTask<FloodTracer> GetFloodTracerAsync(Vector3 to) => throw new NotSupportedException();
				public Vector3 GetNearestNodePosition(Vector3 position) => G.GetNearest(position).clampedPosition;
				public NavGraph GetNavGraph() => G;
				public NavigationGraphSettings GetSettings() => S;
			}
		}

		readonly GameObject room = new GameObject("Room"), context;
		readonly DiContainer container;
		readonly Sink exitA, exitB;
		readonly Source near, behindWall, far;
		readonly EmergencyExitUISystem panel;
		readonly List<EmergencyExitButton> buttons = new List<EmergencyExitButton>();
		Solution solution;

		public ExitPathTests()
		{
			EngineLoop.Attach();
			Wall(30, -0.05f, 60, 0.1f); Wall(30, 10.05f, 60, 0.1f); Wall(-0.05f, 5, 0.1f, 10); Wall(60.05f, 5, 0.1f, 10);
			Wall(20, 3.5f, 0.2f, 7);
			var astarPrefab = Prefab<AstarPath>();
			astarPrefab.gameObject.AddComponent<FunnelModifier>();
			astarPrefab.gameObject.AddComponent<SimpleSmoothModifier>();
			var buttonPrefab = Prefab<EmergencyExitButton>();
			buttonPrefab.OnImage = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
			buttonPrefab.OffImage = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
			context = new GameObject("ProjectContext");
			context.SetActive(false);
			var project = context.AddComponent<ProjectContext>();
			project.InstallMethods.Add(c =>
			{
				// as EmergencyExitInstaller binds them
				c.Bind<SolverSimple>().AsSingle().NonLazy();
				c.Bind<MergerSimple>().AsSingle();
				c.Bind<Visualizer>().AsSingle();
				c.Bind<PostProcessor>().AsSingle();
				c.Bind<Sinks>().AsSingle();
				c.Bind<Sources>().AsSingle();
				c.Bind<PathLines>().AsSingle();
				c.Bind<PathIcons>().AsSingle();
				c.Bind<MergeNodes>().AsSingle();
				c.BindMemoryPool<EmergencyExitButton, EmergencyExitButton.Pool>().FromComponentInNewPrefab(buttonPrefab).UnderTransformGroup("UI_ExitButtons");
				c.BindMemoryPool<SourceIcon, SourceIcon.Pool>().FromComponentInNewPrefab(Prefab<SourceIcon>()).UnderTransformGroup("UI_SourceIcons");
				c.Bind<AstarPath>().FromComponentInNewPrefab(astarPrefab).UnderTransformGroup("EmergencyExitSystem").AsSingle().NonLazy();
				c.Bind<AstarPathDecorator>().AsSingle();
				c.Bind<IGraphController>().To<RecastGraphs>().AsSingle();
				c.Bind<StartEndModifier>().FromInstance(new StartEndModifier()).AsSingle();
				c.Bind<SimpleSmoothModifier>().FromResolveGetter<AstarPath>(x => x.GetComponent<SimpleSmoothModifier>());
				c.Bind<FunnelModifier>().FromResolveGetter<AstarPath>(x => x.GetComponent<FunnelModifier>());
				c.BindFactory<ISourceSinkSearch, Request, Request.Factory>();
				c.BindFactory<PathSearcher, SourceSink, SourceSinkSearch, SourceSinkSearch.Factory>();
				c.BindFactory<INavigationGraphAsync, GraphRequester, GraphRequester.Factory>();
				c.BindFactory<INavigationGraphAsync, PathSearcher, PathSearcher.Factory>();
			});
			context.SetActive(true);
			project.Run();
			container = project.Container;
			exitA = Place<Sink>("ExitA", 0.5f, 1.5f);
			exitB = Place<Sink>("ExitB", 0.5f, 8.5f);
			near = Place<Source>("Near", 5, 2);
			behindWall = Place<Source>("BehindWall", 30, 2);
			far = Place<Source>("Far", 55, 5);
			panel = new GameObject("EmergencyExitUISystem").AddComponent<EmergencyExitUISystem>();
			panel.transform.SetParent(room.transform);
			Placeholders.Fill(panel.gameObject);
			container.InjectGameObject(panel.gameObject);
			container.Resolve<Visualizer>().ExitButtonCreated.Subscribe(buttons.Add);
			container.Resolve<SolverSimple>().OnCompleted.Subscribe(s => solution = s);
			EngineLoop.RunFrame();
		}

		public void Dispose()
		{
			UnityEngine.Object.DestroyImmediate(context);
			UnityEngine.Object.DestroyImmediate(room);
		}

		void Wall(float x, float z, float sizeX, float sizeZ)
		{
			var wall = new GameObject("Wall", typeof(BoxCollider)) { layer = LayerMask.NameToLayer("Obstacles") };
			wall.transform.SetParent(room.transform);
			wall.transform.position = new Vector3(x, 1.5f, z);
			wall.GetComponent<BoxCollider>().size = new Vector3(sizeX, 3, sizeZ);
		}

		static T Prefab<T>() where T : Component
		{
			var go = new GameObject(typeof(T).Name, typeof(T));
			go.transform.SetParent(Placeholders.Assets);
			return go.GetComponent<T>();
		}

		T Place<T>(string name, float x, float z) where T : Component
		{
			var go = new GameObject(name, typeof(T));
			go.transform.SetParent(room.transform);
			go.transform.position = new Vector3(x, 0, z);
			container.InjectGameObject(go);
			return go.GetComponent<T>();
		}

		Solution Calculate()
		{
			solution = null;
			panel.FunnelToggle.isOn = true;
			panel.CalculateButton.onClick.Invoke();
			for (int i = 0; i < 50 && solution == null; i++)
				EngineLoop.RunFrame();
			Assert.NotNull(solution);
			return solution;
		}

		static ExitPath PathOf(Solution s, Source source) => Assert.Single(s.Paths, p => p.Source == source);

		static void EndsAt(ExitPath path, Sink exit) =>
			Assert.Equal(0f, Vector3.Distance(path.Nodes.Last(), exit.transform.position), 3);

		[Fact]
		public void EachSourceGetsAPathToAnExitRoundTheWallAndTheFarOneIsFlagged()
		{
			var s = Calculate();

			Assert.Equal(2, s.Paths.Count());
			EndsAt(PathOf(s, near), exitA);
			var round = PathOf(s, behindWall);
			EndsAt(round, exitB);
			// every step across x = 20 passes the wall's free end (z > 7)
			for (int i = 1; i < round.NodeCount; i++)
				if ((round.Nodes[i - 1].x - 20) * (round.Nodes[i].x - 20) <= 0)
					Assert.True(Mathf.Lerp(round.Nodes[i - 1].z, round.Nodes[i].z, (20 - round.Nodes[i - 1].x) / (round.Nodes[i].x - round.Nodes[i - 1].x)) > 7.3f);
			Assert.InRange(round.PathResult.Dist, 30f, 33f);
			// the far source is over 40 m from both exits: left without a path and marked by an icon
			Assert.Contains(far, s.AllSources);
			var icon = Assert.Single(UnityEngine.Object.FindObjectsOfType<SourceIcon>());
			Assert.Equal(far.transform.position.x, icon.transform.position.x);
		}

		[Fact]
		public void SwitchingTheNearerExitOffSendsItsSourcesToTheOther()
		{
			Calculate();
			var buttonA = buttons.Single(b => b.Sink == exitA);
			buttonA.TriggerClickLeft();

			var s = Calculate();
			EndsAt(PathOf(s, near), exitB);
			EndsAt(PathOf(s, behindWall), exitB);
			buttonA.TriggerClickLeft();
			EndsAt(PathOf(Calculate(), near), exitA);
		}

		[Fact]
		public void TheMaximumPersonsTypedIntoTheExitMenuIsWhatTheExitReports()
		{
			var menu = new GameObject("ExitUIMenu").AddComponent<ExitUIMenu>();
			menu.transform.SetParent(room.transform);
			Placeholders.Fill(menu.gameObject);
			// as DetailItemViewUISystem joins the menu to its field and to the right-clicked exit button
			menu.InputField.onValueChanged.AddListener(menu.UpdateExitCount);
			buttons.Single(b => b.Sink == exitB).OnExitButtonClicked.Subscribe(b => menu.SetCurrentSink(b.Sink));
			buttons.Single(b => b.Sink == exitB).TriggerClickRight();

			menu.InputField.text = "120";
			menu.InputField.text = "many";

			Assert.Equal(120, exitB.PersonCountMax);
			Assert.Equal(0, exitA.PersonCountMax);
		}
	}
}
