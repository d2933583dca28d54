using Model.Behaviour;
using Plugins.Spaghetti.GalreVik.Cameras;
using Plugins.Spaghetti.GalreVik.UI.Systems.ScreenSystems;
using Systems;
using UnityEngine;
using Xunit;
using Zenject;

namespace Galmeno.Tests
{
	// J37 screens and cameras, J36 doors and sliding walls (the avatar, crosshair, E key, materials and settings
	// wait for Room/RegionInfo, Mask, StreamViewer, Clickable, the colour picker and the file browser).
	public class CameraAvatarTests
	{
		readonly DiContainer container = new DiContainer();

		public CameraAvatarTests()
		{
			EngineLoop.Attach();
			// as ProjectInstaller binds them
			container.BindInterfacesAndSelfTo<ScreenSystem>().AsSingle();
			container.BindInterfacesAndSelfTo<MoveSliderWallSystem>().AsSingle();
		}

		static T Camera<T>(string name) where T : CameraBase
		{
			var cam = new GameObject(name).AddComponent<T>();
			EngineLoop.RunFrame();
			return cam;
		}

		[Fact]
		public void FullscreenThenSplitscreenSetTheCameraRects()
		{
			var screens = container.Resolve<ScreenSystem>();
			var avatar = Camera<AvatarCamera>("Avatar Camera");
			var plan = Camera<CameraBase>("Topdown Camera");

			screens.ToFullscreen(avatar, plan, FullscreenType.ThreeD);
			Assert.Equal(new Rect(0f, 0f, 1f, 1f), avatar.Camera.rect);
			Assert.True(avatar.FullscreenRendering);
			Assert.False(plan.Rendering);
			Assert.Equal(FullscreenType.ThreeD, screens.ScreenType);

			screens.ToSplitscreen(avatar, plan);
			Assert.Equal(new Rect(0f, 0f, 0.5f, 1f), avatar.Camera.rect);
			Assert.Equal(new Rect(0.5f, 0f, 0.5f, 1f), plan.Camera.rect);
			Assert.True(avatar.SplitscreenRendering && plan.SplitscreenRendering);
			Assert.False(screens.Fullscreen);

			screens.ToFullscreen(plan, plan, FullscreenType.TwoD); // one camera for both: refused
			Assert.False(screens.Fullscreen);
		}

		[Fact]
		public void AnAutomaticDoorOpensForThePlayerOnlyAndClosesWhenHeLeaves()
		{
			var door = new GameObject("Door").AddComponent<AutomaticDoorAnimator>();
			var player = new GameObject("Avatar", typeof(CharacterController)) { tag = "Player" }.GetComponent<Collider>();
			var guest = new GameObject("Guest", typeof(BoxCollider)).GetComponent<Collider>();

			door.SendMessage("OnTriggerEnter", guest);
			Assert.False(door.IsOpen);
			door.SendMessage("OnTriggerEnter", player);
			door.SendMessage("OnTriggerEnter", player);
			Assert.True(door.IsOpen);
			Assert.Equal(90f, door.transform.eulerAngles.y, 3);
			door.SendMessage("OnTriggerExit", player);
			Assert.False(door.IsOpen);
			Assert.Equal(0f, door.transform.eulerAngles.y, 3);
		}

		[Fact]
		public void ASlidingWallMovesOnlyAlongItsRailWithinItsLimits()
		{
			var go = new GameObject("Trennwand");
			go.SetActive(false);
			var wall = container.InstantiateComponent<MoveSliderWall>(go);
			wall.MaxOffset = 2f;
			go.SetActive(true);
			Assert.Contains(wall, container.Resolve<MoveSliderWallSystem>().Walls);

			wall.StartMove();
			wall.Move(new Vector3(1f, 0f, 3f));
			Assert.Equal(new Vector3(1f, 0f, 0f), wall.transform.position);
			wall.Move(new Vector3(5f, 0f, 0f));
			Assert.Equal(new Vector3(2f, 0f, 0f), wall.transform.position);
			wall.StopMove();
			wall.Move(new Vector3(-1f, 0f, 0f));
			Assert.Equal(new Vector3(2f, 0f, 0f), wall.transform.position);
		}
	}
}
