using System.Collections.Generic;
using System.Linq;
using Infrastructure.LoginAuthentication.Licensing;
using K4os.Compression.LZ4;
using MelnoRex.StandDesigner.Model.Mono;
using Plugins.GalreVik.BoxImporter;
using Plugins.GalreVik.BoxImporter.BoxRooms;
using Plugins.GalreVik.Scenes;
using Plugins.Spaghetti.GalreVik.UI.Loading;
using Plugins.Spaghetti.GalreVik.UI.Notifications;
using Systems.SceneLoading.Scenes;
using Infrastructure.Layers;
using Manager;
using Plugins.GalreVik.Scenes.Rooms;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

namespace Galmeno.Tests
{
	// J32-J35: rooms, scenes, booths and portals.
	public class RoomTests : System.IDisposable
	{
		public RoomTests() => EngineLoop.Attach();
		public void Dispose() => TestScene.Clear();

		internal static Room Choose(string room)
		{
			var dropdown = GameObject.Find("LoadSceneUI/ChooseSceneDropdown").GetComponent<TMP_Dropdown>();
			dropdown.value = dropdown.options.FindIndex(o => o.text == room);
			EngineLoop.RunFrames(3);
			return Object.FindObjectOfType<Room>();
		}

		// J34: switching the room in the room dropdown loads the room's scene, sets the room and clears the undo stack.
		[Fact]
		public void SwitchingTheRoomLoadsItsSceneAndClearsTheUndoStack()
		{
			var c = TestScene.Start();
			var rooms = c.Resolve<RoomSystem>();
			var changes = new List<Room>();
			rooms.OnRoomChanged().Subscribe(changes.Add);
			Assert.Equal("Festsaal", Choose("Festsaal").Identifier);
			c.Resolve<DoUndoManager>().Push();
			var room = Choose("Seminarraum");
			Assert.Equal(new[] { "Festsaal", null, "Seminarraum" }, changes.Select(r => r?.Identifier));
			Assert.Same(room, rooms.Room);
			Assert.False(SceneManager.GetSceneByName("Festsaal").isLoaded);
			Assert.Equal(Layer.Placeable, (Layer)room.transform.Find("Floor").gameObject.layer);
			Assert.True(c.Resolve<DoUndoManager>().IsEmpty());
			Assert.Equal(100, c.Resolve<CameraSystem>().TopdownCamera.transform.position.y);
			Assert.Equal(0, c.Resolve<CountChecker>().CurrSeatCount);
		}

		static void Button(string path)
		{
			GameObject.Find(path).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
			EngineLoop.RunFrames(3);
		}

		// J32: a .box file chosen in the room panel becomes a box scene whose room has the file's walls; deleting it removes it.
		[Fact]
		public void AnImportedBoxRoomHasTheFilesWallsAndDeletingItRemovesIt()
		{
			var c = TestScene.Start();
			var boxes = c.Resolve<BoxScenes>();
			SFB.StandaloneFileBrowser.Answer(System.IO.Path.Combine(System.AppContext.BaseDirectory, "data", "Probesaal.box"));
			Button("LoadSceneUI/LoadBoxButton");
			var room = c.Resolve<RoomSystem>().Room.GetComponent<BoxRoom>();
			Assert.True(boxes.Contains("Probesaal"));
			Assert.Equal(new[] { new Vector3(10, 3, 0.2f), new Vector3(0.2f, 3, 6) }, room.WallParent.GetComponentsInChildren<BoxCollider>().Select(w => w.transform.localScale));
			Assert.Equal(Layer.Placeable, (Layer)room.FloorParent.transform.GetChild(0).gameObject.layer);
			Button("LoadSceneUI/DeleteBoxSceneButton");
			Assert.False(boxes.Contains("Probesaal"));
			Assert.False(c.Resolve<RoomSystem>().HasRoom);
			SFB.StandaloneFileBrowser.Answer(System.IO.Path.Combine(System.AppContext.BaseDirectory, "data", "placeholder2x2.png"));
			Button("LoadSceneUI/LoadBoxButton");
			Assert.Empty(boxes.Scenes);
		}

		// J33: a booth item's texture from the LZ4 bytes of a .booth file.
		[Fact]
		public void BoothTextureComesFromLz4Bytes()
		{
			var part = new GameObject("Rollup", typeof(MeshRenderer));
			part.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
			var textureable = part.AddComponent<Textureable>();
			var png = new Texture2D(3, 2).EncodeToPNG();
			textureable.SetTextureFromLZ4(LZ4Pickler.Pickle(png));
			EngineLoop.RunFrames(2);
			var shown = (Texture2D)part.GetComponent<MeshRenderer>().material.GetTexture("_MainTex");
			Assert.Equal((3, 2), (shown.width, shown.height));
			textureable.SetTextureFromLZ4(new byte[0]);
			Assert.Same(shown, textureable.GetTexture());
		}

		// J33: a booth placed from the catalogue asks for its .booth file, which sets its exhibitor and its part's number and colour.
		[Fact]
		public void APlacedBoothTakesItsBoothFile()
		{
			var c = TestScene.Start();
			foreach (var (dropdown, option) in new[] { ("CategoryDropdown", "Sonstiges"), ("SubcategoryDropdown", "Sonstiges"), ("ItemPrefabDropdown", "3 × 3 m") })
			{
				var d = GameObject.Find("SelectItemPrefabView/" + dropdown).GetComponent<TMP_Dropdown>();
				d.value = d.options.FindIndex(o => o.text == option);
			}
			EngineLoop.RunFrames(5);
			Choose("Festsaal");
			SFB.StandaloneFileBrowser.Answer(System.IO.Path.Combine(System.AppContext.BaseDirectory, "data", "Messestand.booth"));
			TestScene.ClickPlan(5, 0); // 5 m beside the avatar at the room centre
			EngineLoop.RunFrames(10);
			var booth = Assert.Single(c.Resolve<InstanceManager>().AllItems.Select(i => i.GetComponent<Booth>()));
			Assert.Equal("AUS-042", booth.ExhibitorID);
			Assert.Equal(7, booth.GetComponent<Rollup>().Id);
			Assert.Equal(new Color(1, 128 / 255f, 0, 1), booth.GetComponent<Model.Behaviour.Colorables.Colorable>().Color);
			var texture = (Texture2D) booth.GetComponent<Renderer>().material.mainTexture; // the file's 4 × 2 blue image
			Assert.Equal((4, 2, Color.blue), (texture.width, texture.height, texture.GetPixel(0, 0)));
			Input.Press(KeyCode.Escape);
			EngineLoop.RunFrames(2);
			TestScene.ClickPlan(5, 0);
			Input.Press(KeyCode.Delete);
			EngineLoop.RunFrames(5);
			Assert.False(booth);
			Assert.Empty(c.Resolve<InstanceManager>().AllItems);
		}

		// J33: a .booth file with another number of parts than the booth has leaves the parts as they are (the exhibitor is still set).
		[Fact]
		public void ABoothFileWithAnotherPartCountLeavesThePartsAsTheyAre()
		{
			var c = TestScene.Start();
			var booth = new GameObject("Booth", typeof(Booth), typeof(Rollup)).GetComponent<Booth>();
			booth.ExhibitorID = "AUS-001";
			var path = System.IO.Path.GetTempFileName();
			System.IO.File.WriteAllText(path, "{\"BoothExhibitorID\":\"AUS-042\",\"ItemExportDatas\":[{\"Id\":1},{\"Id\":2}]}");
			SFB.StandaloneFileBrowser.Answer(path);
			c.Resolve<Main.Galmeno.Manager.BoothImporter.BoothImporter>().PrepareLoadBoothData(booth);
			EngineLoop.RunFrames(2);
			Assert.Equal(("AUS-042", 0), (booth.ExhibitorID, booth.GetComponent<Rollup>().Id));
		}

		// J35: the catalogue's portal, opened with a right click, names the Seminarraum in its sub-view; the avatar walking
		// into it loads that room, and the exit button brings it back.
		[Fact]
		public void WalkingIntoAPortalLoadsItsRoomAndTheExitButtonLeadsBack()
		{
			var c = TestScene.Start();
			PlaceAPortal("Festsaal", "Seminarraum");
			Input.Hold(KeyCode.W);
			EngineLoop.RunFrames(20); // 1.7 m: not there yet
			Assert.Equal("Festsaal", c.Resolve<RoomSystem>().Room.Identifier);
			EngineLoop.RunFrames(20);
			Input.Release(KeyCode.W);
			EngineLoop.RunFrames(5);
			Assert.Equal("Seminarraum", c.Resolve<RoomSystem>().Room.Identifier);
			var origin = Object.FindObjectOfType<Systems.PortalController>().Origin;
			Assert.Equal(("Festsaal", 0f), (origin.sceneName, Mathf.Round(Vector3.Distance(new Vector3(0, 0, 3), origin.respawnPoint))));
			TestScene.Click("DialogsCanvas/ExitPortalButton");
			EngineLoop.RunFrames(5);
			Assert.Equal("Festsaal", c.Resolve<RoomSystem>().Room.Identifier);
		}

		// J35: a portal naming the room the avatar is in loads nothing, and the loading page does not stay over the program.
		[Fact]
		public void WalkingIntoAPortalToTheCurrentRoomLeavesTheLoadingPageHidden()
		{
			var c = TestScene.Start();
			PlaceAPortal("Seminarraum", "Seminarraum");
			Input.Hold(KeyCode.W);
			EngineLoop.RunFrames(40);
			Input.Release(KeyCode.W);
			EngineLoop.RunFrames(5);
			var dialogs = c.Resolve<NotificationSystem>().RegisteredDialogUISystem;
			Assert.Equal("Seminarraum", Object.FindObjectOfType<Systems.PortalController>().Origin.sceneName);
			Assert.Equal("Seminarraum", c.Resolve<RoomSystem>().Room.Identifier);
			Assert.False(dialogs.LoadingPage.activeSelf);
			Assert.False(dialogs.BlockingMask.activeSelf);
		}

		// places the catalogue's portal at (0, 3) in the room and names the target room in its sub-view, opened with a right click
		static void PlaceAPortal(string room, string target)
		{
			Choose(room);
			TestScene.Select("SelectItemPrefabView/CategoryDropdown", "Sonstiges");
			TestScene.Select("SelectItemPrefabView/SubcategoryDropdown", "Sonstiges");
			TestScene.Select("SelectItemPrefabView/VariantGroupDropdown", "Portale");
			TestScene.Place("Sonstiges", "Sonstiges", "Tor", 0, 3);
			TestScene.ClickPlan(0, 3, true);
			TestScene.Select("DetailItemViewUISystem/PortalDetailSubView/SceneDropdown", target);
		}
	}
}
