using System.IO;
using Kamgam.SettingsGenerator;
using Main.Galmeno.Application.Model.Behaviour;
using Manager;
using Model.Behaviour;
using Plugins.Spaghetti.GalreVik.Behaviour;
using Plugins.Spaghetti.GalreVik.UI.Systems.ScreenSystems;
using Plugins.Spaghetti.GalreVik.Util.FileSystem;
using Plugins.Spaghetti.GalreVik.Util.NewInput;
using Systems;
using UI.MaterialDetailView;
using UI.Settings;
using UI.Toolbar;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Galmeno.Tests
{
	// J37 screens and plan camera, J39 avatar, J36 first-person interaction, J14 surface materials, J40 settings.
	public class CameraAvatarTests : System.IDisposable
	{
		readonly DiContainer c = TestScene.Start();

		public void Dispose() => TestScene.Clear();

		static void Click(Component widget) => ExecuteEvents.Execute(widget.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
		static T Part<T>(Component owner, string name) where T : Component => owner.transform.Find(name).GetComponent<T>();

		[Fact]
		public void TheProgramStartsIn3DFullscreenAndThe2DToggleSwitchesToThePlanAndBack()
		{
			var screens = c.Resolve<ScreenSystem>();
			var cams = c.Resolve<CameraSystem>();
			Assert.Equal((FullscreenType.ThreeD, false), (screens.ScreenType, cams.TopdownCamera.Rendering));
			var toolbar = Object.FindObjectOfType<ToolbarUISystem>(true);
			GameObject.Find("toggleFullscreen2D").GetComponent<Toggle>().isOn = true; // the toggle stays outside the toolbar it shows again
			Assert.Equal((FullscreenType.TwoD, new Rect(0, 0, 1, 1)), (screens.ScreenType, cams.TopdownCamera.Camera.rect));
			Assert.True(toolbar.gameObject.activeSelf && !cams.AvatarCamera.Rendering);
			GameObject.Find("toggleFullscreen2D").GetComponent<Toggle>().isOn = false;
			Assert.Equal((new Rect(0, 0, 0.5f, 1), new Rect(0.5f, 0, 0.5f, 1)), (cams.AvatarCamera.Camera.rect, cams.TopdownCamera.Camera.rect));
			EngineLoop.RunFrame(); // this build keeps the split screen for no frame: the toolbar goes back to 3D fullscreen
			Assert.True(screens.ScreenType == FullscreenType.ThreeD && cams.AvatarCamera.FullscreenRendering);
			Assert.False(toolbar.gameObject.activeSelf);
		}

		[Fact]
		public void ThePlanZoomStaysWithinItsLimits()
		{
			var plan = c.Resolve<CameraSystem>().TopdownCamera.Camera;
			var tools = Object.FindObjectOfType<ToolsUISystem>();
			plan.orthographicSize = 10f;
			Click(tools.ZoomIn);
			Assert.Equal(8f, plan.orthographicSize);
			for (int i = 0; i < 40; i++) Click(tools.ZoomOut);
			Assert.Equal(75f, plan.orthographicSize);
			for (int i = 0; i < 40; i++) Click(tools.ZoomIn);
			Assert.Equal(1f, plan.orthographicSize);
		}

		[Fact]
		public void TheAvatarTeleportsAndEscapeLeavesMouseMode()
		{
			var avatars = c.Resolve<AvatarSystem>();
			avatars.TeleportAvatar(new Vector3(3, 0, 4));
			Assert.Equal(new Vector3(3, 0, 4), avatars.Avatar.transform.position);
			Assert.True(avatars.Avatar.m_CharacterController.enabled);
			avatars.EnableMouseMode();
			Assert.True(avatars.Avatar.mouseModeActive && Cursor.lockState == CursorLockMode.Locked);
			Input.Press(KeyCode.Escape);
			EngineLoop.RunFrames(3);
			Assert.False(avatars.Avatar.mouseModeActive || Cursor.lockState == CursorLockMode.Locked);
		}

		[Fact]
		public void TheAvatarFallingThroughTheFloorIsPutBack()
		{
			var avatar = c.Resolve<AvatarSystem>().Avatar;
			avatar.transform.position = new Vector3(2, -6, 2);
			EngineLoop.RunFrame();
			Assert.Equal(Vector3.zero, avatar.transform.position);
		}

		[Fact]
		public void TheEKeyOpensADoorWithinReachOnly()
		{
			var go = new GameObject("Door");
			go.SetActive(false);
			var door = go.AddComponent<DoorAnimator>();
			var interactable = c.InstantiateComponent<Interactable>(go);
			go.SetActive(true);
			interactable.SendMessage("OnTriggerEnter", c.Resolve<AvatarSystem>().Avatar.m_CharacterController);
			Input.Press(KeyCode.E);
			EngineLoop.RunFrames(2);
			Assert.True(door.IsOpen);
			go.transform.position = new Vector3(10, 0, 0);
			Input.Press(KeyCode.E);
			EngineLoop.RunFrames(2);
			Assert.True(door.IsOpen);
			Assert.Null(c.Resolve<InteractionSystem>().GetInteractableObject());
		}

		[Fact]
		public void AnAutomaticDoorOpensForThePlayerOnlyAndClosesWhenHeLeaves()
		{
			var door = new GameObject("Door").AddComponent<AutomaticDoorAnimator>();
			var player = c.Resolve<AvatarSystem>().Avatar.m_CharacterController;
			door.SendMessage("OnTriggerEnter", new GameObject("Guest", typeof(BoxCollider)).GetComponent<Collider>());
			Assert.False(door.IsOpen);
			door.SendMessage("OnTriggerEnter", player);
			door.SendMessage("OnTriggerEnter", player);
			Assert.Equal((true, 90f), (door.IsOpen, Mathf.Round(door.transform.eulerAngles.y)));
			door.SendMessage("OnTriggerExit", player);
			Assert.Equal((false, 0f), (door.IsOpen, Mathf.Round(door.transform.eulerAngles.y)));
		}

		[Fact]
		public void AWallButtonTogglesItsPartitionWall()
		{
			var wall = new GameObject("Trennwand");
			var go = new GameObject("WallButton", typeof(Clickable));
			go.SetActive(false);
			go.AddComponent<WallActivateButton>().WallParts = new[] { wall };
			c.InjectGameObject(go);
			go.SetActive(true);
			go.GetComponent<Clickable>().Click();
			Assert.False(wall.activeSelf);
			go.GetComponent<Clickable>().Click();
			Assert.True(wall.activeSelf && go.GetComponent<WallActivateButton>().WallIsActive);
		}

		[Fact]
		public void ChoosingAMaterialChangesTheSelectedSurface()
		{
			var surface = new GameObject("Wall", typeof(MeshRenderer)).GetComponent<MeshRenderer>();
			var original = new Material(Shader.Find("Standard"));
			surface.materials = new[] { original };
			var variant = new GameObject("Parkett", typeof(Button)).AddComponent<UIMaterial>();
			variant.material = new Material(Shader.Find("Standard")) { name = "Parkett" };
			var go = new GameObject("Collider");
			go.SetActive(false);
			go.AddComponent<BoxCollider>().size = new Vector3(20, 20, 0.2f);
			go.transform.position = c.Resolve<AvatarSystem>().Avatar.Camera.transform.TransformPoint(0, 0, 3); // in the avatar's view
			var collider = go.AddComponent<MaterialCollider>();
			collider.Changers = new[] { new MaterialChanger { GameObject = surface.gameObject, MaterialSlots = new[] { 0 } } };
			collider.materialVariants = new[] { variant.transform };
			go.SetActive(true);
			EngineLoop.RunFrame();
			Input.Press(KeyCode.Mouse1); // the right click in first person
			EngineLoop.RunFrames(2);
			Click(MaterialUISystem.Instance.uiMaterialsParent.GetComponentInChildren<Button>());
			Assert.StartsWith("Parkett", surface.materials[0].name);
			Click(MaterialUISystem.Instance.ExitButton);
			Assert.StartsWith("Parkett", surface.materials[0].name);
		}

		[Fact]
		public void TheSettingsToggleShowsTheSettingsViewAndTheDefaultFolderIsKept()
		{
			var view = Object.FindObjectOfType<SettingsView>();
			Assert.False(view.Content.activeSelf); // hidden until the toggle shows it
			Part<Toggle>(Object.FindObjectOfType<ToolbarUISystem>(true), "toggleSettings").isOn = true;
			Assert.True(view.Content.activeSelf);
			Click(GameObject.Find("VRSettingsUISystem/ChangeControlsButton").GetComponent<Button>());
			Assert.Equal("Einfach", GameObject.Find("VRSettingsUISystem/ControlLayoutText").GetComponent<Text>().text);
			var folder = Directory.CreateTempSubdirectory().FullName;
			SettingsInitializer.Instance.Provider.Settings.SetValue("defaultLocation", folder);
			SettingsInitializer.Instance.Provider.Save();
			SettingsInitializer.Instance.Provider.Load();
			Assert.Equal(folder, c.Resolve<IFileSystem>().GetDefaultWriteableDirectory());
			SettingsInitializer.Instance.Provider.Settings.SetValue("defaultLocation", "");
			Assert.NotEqual("", c.Resolve<IFileSystem>().GetDefaultWriteableDirectory());
		}
	}
}
