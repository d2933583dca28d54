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
			NewRoom();
			var life = R<LifecycleManager>();
			var chair = Await(life.Create(2001, new Vector3(1, 0, 2), Quaternion.identity));
			Await(life.Create(7001, new Vector3(-1, 0, 2), Quaternion.identity)).GetComponent<Chroma>().SetColor(Color.red); // a screen's chroma key
			var stage = Await(life.Create(6001, new Vector3(-3, 0, 0), Quaternion.Euler(0, 90, 0)));
			var table = Await(life.Create(1001, new Vector3(4, 0, 4), Quaternion.identity));
			Await(table.GetComponent<SpawnTableSeats>().SpawnSeats(chair.GetComponent<TableSeat>(), 2));
			var preset = R<PresetSystem>().Create("Gala");
			life.DestroyAll();
			Assert.Empty(R<InstanceManager>().AllItems);
			Await(R<PresetImporter>().Import(preset));
			var items = R<InstanceManager>().AllItems.ToList();
			Assert.Equal(6, items.Count);
			Assert.Equal(Color.red, items.Single(i => i.ID == 7001).GetComponent<Chroma>().GetColor());
			var t = items.Single(i => i.ID == 1001);
			Assert.Equal(new Vector3(4, 0, 4), t.transform.position);
			Assert.Equal(90f, items.Single(i => i.ID == 6001).transform.eulerAngles.y, 3);
			Assert.Equal(2, t.GetComponent<Table>().Seats.Count);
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
			for (int i = 0; i < 2; i++)
			{
				Await(R<LifecycleManager>().Create(6001, new Vector3(i * 3, 0, 0), Quaternion.identity));
				undo.Push(); // as placing pushes
			}
			// the empty room is on the stack too: the detail view's light switches push it when they bind at start
			Assert.Equal(1, Key(KeyCode.Z));
			Assert.Equal(0, Key(KeyCode.Z));
			Assert.Equal(1, Key(KeyCode.Y));
		}

		[Fact]
		public void PresetNamesAreMadeUniqueAndDefaultPresetsAreOnlyKeptInVr()
		{
			NewRoom();
			var presets = R<PresetSystem>();
			foreach (var name in new[] { "Vorlage", "Leerer Raum" })
				presets.AddPreset(presets.Create(name));
			Assert.Equal("Vorlage 2", presets.GetUniqueName());
			presets.Remove("Leerer Raum", "Saal"); // refused only on the VR platform
			Assert.False(presets.Contains("Leerer Raum"));
		}
	}
}
