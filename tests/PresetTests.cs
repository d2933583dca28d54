using System;
using System.Linq;
using System.Threading;
using Main.Galmeno.Application.Model.Behaviour;
using Manager;
using Model.Behaviour;
using Systems.Persistence.Presets;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Galmeno.Tests
{
	// J21 presets, J22 loading a preset, J11 undo/redo, J10 copy/paste, from the program's start.
	public class PresetTests
	{
		readonly DiContainer c = TestScene.Start();
		T R<T>() => c.Resolve<T>();

		[Fact]
		public void ASavedPresetLoadedIntoAnEmptiedRoomGivesBackTheItems()
		{
			SFB.StandaloneFileBrowser.Answer(System.IO.Path.Combine(AppContext.BaseDirectory, "data", "Probesaal.box"));
			TestScene.Click("LoadSceneUI/LoadBoxButton"); // a box room: its presets keep their lights
			TestScene.Place("Technik", "Bühnen", "2 × 1 m", 2, 2);
			var at = R<InstanceManager>().AllItems.Single().transform.position;
			TestScene.Click("PresetUISystem/newPresetButton");
			GameObject.Find("PresetUISystem/presetNameInputField").GetComponent<TMPro.TMP_InputField>().text = "Gala";
			TestScene.Click("PresetUISystem/savePresetButton");
			TestScene.Click("PresetUISystem/savePresetButton"); // Save saves the new preset, without asking to overwrite it
			Assert.Null(GameObject.Find("DialogsCanvas/YesNoDialog"));
			var keyLight = GameObject.Find("LoadSceneUI/leadLightToggle").GetComponent<Toggle>();
			keyLight.isOn = true;
			TestScene.Click("PresetUISystem/savePresetButton");
			TestScene.Click("ToolsUISystem/DeleteButton");
			TestScene.Click("DialogsCanvas/YesNoDialog/YesButton");
			keyLight.isOn = false;
			Assert.Empty(R<InstanceManager>().AllItems);
			TestScene.Click("PresetUISystem/loadPresetButton");
			EngineLoop.RunFrames(20);
			Assert.InRange(Vector3.Distance(at, R<InstanceManager>().AllItems.Single().transform.position), 0f, 1e-3f);
			Assert.True(keyLight.isOn);
		}

		int Key(KeyCode key)
		{
			var done = false;
			using (R<PresetImporter>().OnLoadingChange.Subscribe(loading => done = !loading))
			{
				Input.Hold(KeyCode.LeftControl);
				Input.Press(key);
				for (var until = DateTime.Now.AddSeconds(key == KeyCode.Z ? 2 : 1); !done && DateTime.Now < until; Thread.Sleep(1))
					EngineLoop.RunFrame(); // until the import is done
				Input.Release(KeyCode.LeftControl);
			}
			return R<InstanceManager>().AllItems.Count();
		}

		[Fact]
		public void UndoAndRedoRebuildTheRoomFromItsSnapshots()
		{
			RoomTests.Choose("Festsaal");
			TestScene.Place("Mobiliar", "Stühle für Tische", "Classic", 1, 0, 3, 0); // a chair without a person, one with
			TestScene.ClickPlan(3, 0, right: true);
			TestScene.Click("DetailItemViewUISystem/SeatDetailSubView/PersonToggle");
			int Seated() => R<InstanceManager>().AllItems.Count(i => i.GetComponent<TableSeat>()?.PersonOnIndex() > 0);
			TestScene.Place("Sonstiges", "Dekoration", "Würfel", 1, 2, 3, 2); // then two placeholders
			Assert.Equal(3, Key(KeyCode.Z));
			Assert.Equal(1, Seated()); // the chair after the empty one is seated again
			Assert.Equal(2, Key(KeyCode.Z));
			Assert.Equal(3, Key(KeyCode.Y));
			Assert.Equal(4, Key(KeyCode.Y));
			Assert.Equal(1, Seated()); // with a placeholder, the steps after its textures run too
		}

		[Fact]
		public void AnItemOfAnUnknownPrefabInAPresetLeavesTheOtherItemsLoading()
		{
			RoomTests.Choose("Festsaal");
			TestScene.Place("Sonstiges", "Dekoration", "Würfel", 1, 2);
			TestScene.Place("Mobiliar", "Stühle für Tische", "Classic", 3, 0);
			TestScene.ClickPlan(3, 0, right: true);
			TestScene.Click("DetailItemViewUISystem/SeatDetailSubView/PersonToggle");
			TestScene.Click("PresetUISystem/newPresetButton");
			GameObject.Find("PresetUISystem/presetNameInputField").GetComponent<TMPro.TMP_InputField>().text = "Gala";
			TestScene.Click("PresetUISystem/savePresetButton");
			var preset = R<PresetSystem>().ActivePreset;
			preset.ItemInformation.Single(i => preset.PlaceHolderList.Any(p => p.FileID == i.FileID)).PrefabID = -1;
			TestScene.Click("PresetUISystem/loadPresetButton");
			EngineLoop.RunFrames(20);
			Assert.Single(R<InstanceManager>().AllItems);
			Assert.True(R<InstanceManager>().AllItems.Single().GetComponent<TableSeat>().PersonOnIndex() > 0);
		}

		[Fact] // a default preset's name ("Leerer Raum") is kept from deletion and made unique only on the VR platform
		public void ADefaultPresetIsDeletedOutsideVr()
		{
			RoomTests.Choose("Festsaal");
			TestScene.Click("PresetUISystem/newPresetButton");
			GameObject.Find("PresetUISystem/presetNameInputField").GetComponent<TMPro.TMP_InputField>().text = "Leerer Raum";
			TestScene.Click("PresetUISystem/savePresetButton");
			var presets = GameObject.Find("PresetUISystem/choosePresetDropdown").GetComponent<TMPro.TMP_Dropdown>().options;
			Assert.Contains("Leerer Raum", presets.Select(o => o.text));
			TestScene.Click("PresetUISystem/deletePresetButton");
			TestScene.Click("DialogsCanvas/YesNoDialog/YesButton");
			Assert.DoesNotContain("Leerer Raum", presets.Select(o => o.text));
		}
	}
}
