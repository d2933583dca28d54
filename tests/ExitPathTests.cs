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
	// J24/J25: emergency exit paths in the Festsaal (30 m x 20 m round the origin): two walls make a zigzag, two exits at x = -14.5
	// in place of the room's own.
	public class ExitPathTests : IDisposable
	{
		readonly GameObject room;
		readonly DiContainer container;
		readonly Sink exitA, exitB;
		readonly Source near, behindWall, far;
		readonly EmergencyExitUISystem panel;
		readonly List<EmergencyExitButton> buttons = new List<EmergencyExitButton>();
		Solution solution;

		public ExitPathTests()
		{
			container = TestScene.Start();
			var dropdown = GameObject.Find("LoadSceneUI/ChooseSceneDropdown").GetComponent<TMPro.TMP_Dropdown>();
			dropdown.value = dropdown.options.FindIndex(o => o.text == "Festsaal");
			EngineLoop.RunFrames(3);
			room = UnityEngine.Object.FindObjectOfType<Plugins.GalreVik.Scenes.Rooms.Room>().gameObject;
			foreach (var own in room.GetComponentsInChildren<Sink>()) // the room's own exits make way for the test's
				UnityEngine.Object.DestroyImmediate(own.gameObject);
			Wall(-5, -1.5f, 17); Wall(5, 1.5f, 17);
			exitA = Place<Sink>("ExitA", -14.5f, -8.5f);
			exitB = Place<Sink>("ExitB", -14.5f, 8.5f);
			near = Place<Source>("Near", -10, -8);
			behindWall = Place<Source>("BehindWall", 0, -8);
			far = Place<Source>("Far", 12, 8);
			panel = UnityEngine.Object.FindObjectOfType<EmergencyExitUISystem>();
			container.Resolve<Visualizer>().ExitButtonCreated.Subscribe(buttons.Add);
			container.Resolve<SolverSimple>().OnCompleted.Subscribe(s => solution = s);
			EngineLoop.RunFrame();
		}

		public void Dispose() => TestScene.Clear();

		void Wall(float x, float z, float sizeZ)
		{
			var wall = new GameObject("Wall", typeof(BoxCollider)) { layer = LayerMask.NameToLayer("Obstacles") };
			wall.transform.SetParent(room.transform);
			wall.transform.position = new Vector3(x, 1.5f, z);
			wall.GetComponent<BoxCollider>().size = new Vector3(0.2f, 3, sizeZ);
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
			// every step across x = -5 passes the wall's free end (z > 7)
			for (int i = 1; i < round.NodeCount; i++)
				if ((round.Nodes[i - 1].x + 5) * (round.Nodes[i].x + 5) <= 0)
					Assert.True(Mathf.Lerp(round.Nodes[i - 1].z, round.Nodes[i].z, (-5 - round.Nodes[i - 1].x) / (round.Nodes[i].x - round.Nodes[i - 1].x)) > 7.3f);
			Assert.InRange(round.PathResult.Dist, 25f, 28f);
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
			var menu = UnityEngine.Object.FindObjectOfType<UI.DetailView.DetailItemViewUISystem>().ExitMenu;
			buttons.Single(b => b.Sink == exitB).TriggerClickRight();

			menu.InputField.text = "120";
			menu.InputField.text = "many";

			Assert.Equal(120, exitB.PersonCountMax);
			Assert.Equal(0, exitA.PersonCountMax);
		}
	}
}
