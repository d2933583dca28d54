using System;
using System.Linq;
using Manager;
using Plugins.Spaghetti.GalreVik.UI.Systems.ScreenSystems;
using Systems.Persistence.Presets;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Galmeno.Tests
{
	// J31: measurement lines, labels and the wall-distance helper in the top view of the started program, in a loaded room.
	public class MeasurementTests : IDisposable
	{
		readonly DiContainer c = TestScene.Start();
		readonly Camera camera;

		public MeasurementTests()
		{
			RoomTests.Choose("Festsaal"); // 30 m x 20 m, its walls' inner faces at x = ±14.9
			var top = c.Resolve<CameraSystem>().TopdownCamera; // looking down, 54 px per metre
			camera = top.Camera;
			c.Resolve<ScreenSystem>().ToFullscreen(top, c.Resolve<CameraSystem>().AvatarCamera, FullscreenType.TwoD); // clicks go to the top view
			GameObject.Find("ToolsUISystem/LinesAndLabelsToggle").GetComponent<Toggle>().isOn = true; // shows lines and labels
		}

		public void Dispose() => TestScene.Clear();

		static void Button(string name)
		{
			ExecuteEvents.Execute(GameObject.Find("ToolsUISystem/" + name), new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
			EngineLoop.RunFrames(2);
		}

		void Click(float x, float z)
		{
			Input.MoveMouse(camera.WorldToScreenPoint(new Vector3(x, 0, z)));
			EngineLoop.RunFrame();
			Input.Press(KeyCode.Mouse0);
			EngineLoop.RunFrames(2);
		}

		[Fact]
		public void TwoClicksMakeALineLabelledWithItsLengthAndThePresetKeepsBoth()
		{
			var lines = c.Resolve<MeasurementManager>();
			Button("LineButton");
			Click(1, 2);
			Click(4, 2);
			EngineLoop.RunFrames(2);
			var line = Assert.Single(lines.SerializedLines);
			var label = Assert.Single(c.Resolve<LabelManager>().Labels);
			Assert.Equal(Vector3.Distance(line.GetPosition(0), line.GetPosition(1)).ToString("0.##"), label.Text);
			Assert.Equal("3", label.Text);
			var preset = c.Resolve<CreatePresetSystem>().Create();
			Assert.Equal(("3", 1), (Assert.Single(preset.LabelList).text, preset.LineList.Count));
		}

		[Fact]
		public void ALabelAndALineClickedAndDeletedAreGone()
		{
			var labels = c.Resolve<LabelManager>();
			PlaceAndSelectALabel(labels);
			Input.Press(KeyCode.Delete);
			EngineLoop.RunFrames(2);
			Assert.Empty(labels.Labels);

			Button("LineButton");
			Click(1, 5);
			Click(4, 5);
			Click(3, 5); // on the line, beside its label
			Input.Press(KeyCode.Delete);
			EngineLoop.RunFrames(2);
			Assert.Empty(c.Resolve<MeasurementManager>().SerializedLines);
		}

		[Fact]
		public void ALabelDeselectedByAClickOnThePlanIsKeptByDelete()
		{
			var labels = c.Resolve<LabelManager>();
			PlaceAndSelectALabel(labels);
			Click(8, -4); // the empty floor
			Input.Press(KeyCode.Delete);
			EngineLoop.RunFrames(2);
			Assert.Single(labels.Labels);
		}

		// places a label at (2, 2) with the label button; a click on the label selects it (and focuses its text), Enter ends the edit
		void PlaceAndSelectALabel(LabelManager labels)
		{
			Button("LabelButton");
			Click(2, 2);
			var field = Assert.Single(labels.Labels).GetComponentInChildren<TMP_InputField>().gameObject;
			EventSystem.SetPointerOver(field);
			ExecuteEvents.Execute(field, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
			Input.Press(KeyCode.Mouse0);
			EngineLoop.RunFrames(2);
			ExecuteEvents.Execute(field, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
		}

		[Fact]
		public void TheWallHelperShowsTheDistanceToTheWallWhilePlacing()
		{
			GameObject.Find("ToolsUISystem/wallMeasurementsToggle").GetComponent<Toggle>().isOn = true;
			GameObject.Find("SubcategoryDropdown").GetComponent<TMP_Dropdown>().value = 0;
			GameObject.Find("ItemPrefabDropdown").GetComponent<TMP_Dropdown>().value = 1; // the banquet chair, 0.45 m wide
			Input.MoveMouse(camera.WorldToScreenPoint(new Vector3(-14.9f + 1.5f + 0.225f, 0, 0)));
			EngineLoop.RunFrames(20);
			var texts = GameObject.Find("DialogsCanvas").GetComponentsInChildren<TMP_Text>().Select(t => t.text).ToArray();
			Assert.Contains("1.50", texts);
		}
	}
}
