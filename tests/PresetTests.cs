using System;
using System.Linq;
using System.Threading;
using Cysharp.Threading.Tasks;
using Main.Galmeno.Application.Model.Behaviour;
using Manager;
using Model.Behaviour;
using Model.Behaviour.TableUtilities;
using Plugins.GalreVik.Scenes.Rooms;
using Systems.ExitPaths.RuleSet;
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

		static void Await(System.Threading.Tasks.Task t)
		{
			for (var until = DateTime.Now.AddSeconds(10); !t.IsCompleted && DateTime.Now < until; Thread.Sleep(1))
				EngineLoop.RunFrame();
			t.Wait();
		}
		static T Await<T>(UniTask<T> task) { var t = task.AsTask(); Await(t); return t.Result; }
		static void Await(UniTask task) => Await(task.AsTask());

		Room NewRoom()
		{
			var room = new GameObject("Room").AddComponent<Room>();
			room.Identifier = "Saal";
			Placeholders.Fill(room.gameObject);
			var country = ScriptableObject.CreateInstance<RuleSetCountryContainer>(); // the rules asset's default county
			country.RuleSetsCounties = new[] { ScriptableObject.CreateInstance<RuleSet>() };
			R<RuleSetsContainer>().RuleSetsCountries = new[] { country };
			R<RoomSystem>().SetRoom(room);
			EngineLoop.RunFrame();
			return room;
		}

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
			TestScene.Click("PresetUISystem/savePresetButton"); // the same name again asks before overwriting, then Save saves the preset
			TestScene.Click("DialogsCanvas/YesNoDialog/YesButton");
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
			NewRoom();
			var undo = R<DoUndoManager>();
			Await(R<LifecycleManager>().Create(2001, new Vector3(0, 0, 3), Quaternion.identity)); // a chair without a person, one with
			Await(R<LifecycleManager>().Create(2001, new Vector3(1, 0, 3), Quaternion.identity)).GetComponent<TableSeat>().SwitchOnRandomSittingPerson();
			int Seated() => R<InstanceManager>().AllItems.Count(i => i.GetComponent<TableSeat>()?.PersonOnIndex() > 0);
			for (int i = 0; i < 2; i++)
			{
				Await(R<LifecycleManager>().Create(i == 0 ? 6001 : 5001, new Vector3(i * 3, 0, 0), Quaternion.identity)); // then a placeholder
				undo.Push(); // as placing pushes
			}
			// the empty room is on the stack too: the detail view's light switches push it when they bind at start
			Assert.Equal(3, Key(KeyCode.Z));
			Assert.Equal(1, Seated()); // the chair after the empty one is seated again
			Assert.Equal(0, Key(KeyCode.Z));
			Assert.Equal(3, Key(KeyCode.Y));
			Assert.Equal(4, Key(KeyCode.Y));
			Assert.Equal(1, Seated()); // with a placeholder, the steps after its textures run too
		}

		[Fact]
		public void PresetNamesAreMadeUniqueAndDefaultPresetsAreOnlyKeptInVr()
		{
			NewRoom();
			var presets = R<PresetSystem>();
			foreach (var name in new[] { "Vorlage", "Leerer Raum" })
				presets.AddPreset(presets.Create(name));
			Assert.Equal("Vorlage 2", presets.GetUniqueName());
			GameObject.Find("PresetUISystem/newPresetButton").GetComponent<Button>().onClick.Invoke();
			GameObject.Find("PresetUISystem/presetNameInputField").GetComponent<TMPro.TMP_InputField>().text = "Vorlage";
			GameObject.Find("PresetUISystem/savePresetButton").GetComponent<Button>().onClick.Invoke();
			Assert.NotNull(GameObject.Find("DialogsCanvas/YesNoDialog")); // asks before overwriting "Vorlage"
			presets.Remove("Leerer Raum", "Saal"); // refused only on the VR platform
			Assert.False(presets.Contains("Leerer Raum"));
		}
	}
}
