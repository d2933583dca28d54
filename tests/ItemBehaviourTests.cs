using System;
using System.IO;
using System.Linq;
using Cysharp.Threading.Tasks;
using Main.Galmeno.Application.Model.Behaviour;
using Manager;
using Plugins.Spaghetti.GalreVik.UI.Notifications;
using Model.Behaviour;
using Model.Behaviour.Colorables;
using Systems;
using Systems.DetailItemSubViews;
using Systems.Persistence.MessagePacks;
using UI.DetailView;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;
using Object = UnityEngine.Object;

namespace Galmeno.Tests
{
	// J12 detail view, J13 item properties, J38 stream screens, J41 lighting: catalogue items placed in the started program.
	public class ItemBehaviourTests : IDisposable
	{
		static readonly string Png2x2 = Path.Combine(AppContext.BaseDirectory, "data", "placeholder2x2.png");
		readonly DiContainer c = TestScene.Start();
		readonly DetailItemViewUISystem view = Object.FindObjectOfType<DetailItemViewUISystem>();

		public ItemBehaviourTests() => RoomTests.Choose("Festsaal");

		// chooses the item in the selection view, places it by a click on the plan at (x, 0) and opens its detail view with a right click
		Item Place(string category, string subcategory, string item, float x = 1, bool show = true)
		{
			TestScene.Place(category, subcategory, item, x, 0);
			if (show)
				TestScene.ClickPlan(x, 0, right: true);
			return c.Resolve<InstanceManager>().AllItems.Last();
		}

		T Sub<T>() where T : Component => view.GetComponentInChildren<T>(true);
		bool Visible<T>() where T : Component => Sub<T>().gameObject.activeSelf;
		static Texture2D MainTexture(Component c) => (Texture2D)c.GetComponent<Renderer>().material.mainTexture;

		static void Type(TMPro.TMP_InputField field, string text)
		{
			field.text = text;
			field.onEndEdit.Invoke(text);
		}

		public void Dispose() // lets the loads under way finish and leaves no scene behind
		{
			EngineLoop.RunFrames(5);
			foreach (var root in UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects())
				Object.DestroyImmediate(root);
		}

		[Fact]
		public void ARightClickOpensTheDetailViewWithTheItemsSubViewsAndSwapsTheVariantInPlace()
		{
			var chair = Place("Mobiliar", "Stühle für Tische", "Classic");
			Assert.True(view.ItemDetailView.activeSelf);
			Assert.Equal((true, false, false), (Visible<SeatDetailSubView>(), Visible<LightDetailSubView>(), Visible<PlaceholderDetailSubView>()));
			Assert.Equal(new[] { "Classic", "mit Husse" }, view.VariantDropdown.options.Select(o => o.text));

			view.VariantDropdown.value = 1;
			for (var until = DateTime.Now.AddSeconds(5); chair && DateTime.Now < until;)
				EngineLoop.RunFrame();
			var covered = c.Resolve<SelectionManager>().SelectedItems().Single();
			Assert.Equal(("mit Husse", 1f), (covered.VariantName, MathF.Round(covered.transform.position.x, 3)));
			Assert.False(chair);

			Place("Technik", "Lichter", "Spot", 3);
			Assert.Equal((false, true), (Visible<SeatDetailSubView>(), Visible<LightDetailSubView>()));
			TestScene.ClickPlan(8, 8, right: true); // the empty floor closes it
			Assert.False(view.ItemDetailView.activeSelf);
		}

		[Fact]
		public void AColourPickedRecoloursTheSelectedItemsColorablesOnly()
		{
			var other = Place("Technik", "Lichter", "Spot", 3, show: false);
			var spot = Place("Technik", "Lichter", "Spot");
			view.ColorPickerControl.CurrentColor = Color.red;
			Assert.Equal(Color.red, spot.GetComponent<Light>().color);
			Assert.NotEqual(Color.red, other.GetComponent<Light>().color);
		}

		[Fact]
		public void APlaceholderGetsATextureFileAndItsScaleThroughItsSubView()
		{
			var item = Place("Sonstiges", "Dekoration", "Würfel");
			var sub = Sub<PlaceholderDetailSubView>();
			SFB.StandaloneFileBrowser.Answer(Png2x2);
			sub.LoadTextureButton.onClick.Invoke();
			Type(sub.ScaleXInput, "2.5");
			EngineLoop.RunFrame();

			var texture = MainTexture(item);
			Assert.Equal((2, 2, Color.blue, Color.green), (texture.width, texture.height, texture.GetPixel(0, 0), texture.GetPixel(1, 1)));
			Assert.Equal(2.5f, item.transform.localScale.x);
			Assert.Equal(2.5f, new PlaceholderGroupMessagePack(item).PlaceholderMessagePacks.Single().scale.x);
		}

		[Fact]
		public void AnImageFileOver2MbAsksFirstAndIsScaledDownWhenConfirmed()
		{
			var item = Place("Sonstiges", "Dekoration", "Würfel");
			var big = new Texture2D(1024, 2048);
			var noise = new System.Random(1);
			big.SetPixels(Enumerable.Range(0, 1024 * 2048).Select(_ => new Color((float)noise.NextDouble(), 0f, 1f)).ToArray());
			var path = Path.Combine(Path.GetTempPath(), "galmeno-big.png");
			File.WriteAllBytes(path, big.EncodeToPNG());
			SFB.StandaloneFileBrowser.Answer(path);
			Sub<PlaceholderDetailSubView>().LoadTextureButton.onClick.Invoke();
			EngineLoop.RunFrame();

			var dialogs = Object.FindObjectOfType<DialogUISystem>();
			Assert.True(dialogs.TextureScalePopup.gameObject.activeSelf);
			Assert.Null(item.GetComponent<Renderer>().sharedMaterial?.mainTexture);
			dialogs.TextureScaleConfirmButton.onClick.Invoke();
			Assert.Equal((512, 1024), (MainTexture(item).width, MainTexture(item).height));
			Assert.False(dialogs.TextureScalePopup.gameObject.activeSelf);
		}

		[Fact]
		public void ItemAndRoomLightSwitchesReachTheLightsAndTheLightSettingReadsThemBack()
		{
			var spot = Place("Technik", "Lichter", "Spot").GetComponent<Light>();
			Sub<LightDetailSubView>().LightButtonToggle.isOn = false;
			Assert.False(spot.enabled);
			GameObject.Find("ToolsUISystem/LightToggle").GetComponent<Toggle>().isOn = true; // every item light
			Assert.True(spot.enabled);
			var room = c.Resolve<Plugins.GalreVik.Scenes.Rooms.RoomSystem>().Room;
			// the room's lights and light maps (its scene's art is not in the repo)
			(room.RoomLightParent, room.LightsOffLightMaps, room.EmissionMaterials) = (new GameObject("RoomLights"), new Texture2D[0], new Material[0]);
			room.ReflectionProbesParent = new GameObject("ReflectionProbes").transform;
			GameObject.Find("ToolsUISystem/LightToggleRoom").GetComponent<Toggle>().isOn = false;
			Assert.False(room.RoomLightParent.activeSelf);

			GameObject.Find("LoadSceneUI/leadLightToggle").GetComponent<Toggle>().isOn = true;
			GameObject.Find("LoadSceneUI/ambientLightSlider").GetComponent<Slider>().value = 0.5f;
			var saved = c.Resolve<LightManager>().GetCurrentLightSetting();
			Assert.Equal((0.5f, true), (saved.AmbientLightIntensity, saved.KeyLightIsOn));
		}

		[Fact]
		public void AStreamUrlTypedInTheSubViewOpensTheScreensPlayerAndTheTvLogoGoes()
		{
			var screen = Place("Technik", "Video", "LED 3 × 2 m").GetComponent<StreamViewer>();
			var tv = screen.gameObject.AddComponent<TvLogo>();
			(tv.StreamViewer, tv.Logo) = (screen, new GameObject("Logo"));
			var field = Sub<StreamDetailSubView>().StreamURLInputField;
			Type(field, ""); // nothing to open
			EngineLoop.RunFrame();
			Assert.True(tv.Logo.activeSelf);

			Type(field, "https://example.org/live.m3u8");
			EngineLoop.RunFrame();
			Assert.Equal("https://example.org/live.m3u8", screen.MediaPlayer.MediaPath.Path);
			Assert.True(screen.MediaPlayer.Control.IsPlaying());
			Assert.False(tv.Logo.activeSelf);
			Assert.Equal("https://example.org/live.m3u8", new StreamViewerMessagePack(screen).SavedStreamURL);
		}

		[Fact]
		public void ALightTurnsOnlyAboutItsAllowedAxesAndItsSavedAnglesFollow()
		{
			var spot = Place("Technik", "Lichter", "Spot").GetComponent<Rotateable>();
			(spot.RotateableInX, spot.RotateableInY) = (true, true); // as the spot's prefab allows (its art is not in the repo)
			var sub = Sub<LightDetailSubView>();
			(sub.LightAngleSliderX.value, sub.LightAngleSliderY.value, sub.LightAngleSliderZ.value) = (0.5f, 0.25f, 0.75f); // Z not allowed
			var saved = new RotatableMessagePack(spot);
			Assert.Equal((0.5f, 0.25f, 0f), (MathF.Round(saved.RotationX, 3), MathF.Round(saved.RotationY, 3), MathF.Round(saved.RotationZ, 3)));
		}
	}
}
