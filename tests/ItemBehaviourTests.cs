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

		// places a catalogue item as the item view does and opens the detail view for it (which selects it)
		Item Place(int id, Vector3 at = default, bool show = true)
		{
			var task = c.Resolve<LifecycleManager>().Create(id, at, Quaternion.identity).AsTask();
			while (!task.IsCompleted)
				EngineLoop.RunFrame();
			if (show)
				c.Resolve<DetailViewSystem>().Show(task.Result);
			return task.Result;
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
		public void TheDetailViewShowsTheSubViewsOfTheSelectionStepsThroughItAndSwapsTheVariantInPlace()
		{
			var chair = Place(2001, new Vector3(2f, 0f, 3f));
			Assert.True(view.ItemDetailView.activeSelf);
			Assert.Equal((true, false, false), (Visible<SeatDetailSubView>(), Visible<LightDetailSubView>(), Visible<PlaceholderDetailSubView>()));
			Assert.Equal(new[] { "Classic", "mit Husse" }, view.VariantDropdown.options.Select(o => o.text));

			view.VariantDropdown.value = 1;
			for (var until = DateTime.Now.AddSeconds(5); chair && DateTime.Now < until;)
				EngineLoop.RunFrame();
			var covered = c.Resolve<SelectionManager>().SelectedItems().Single();
			Assert.Equal(("mit Husse", new Vector3(2f, 0f, 3f)), (covered.VariantName, covered.transform.position));
			Assert.False(chair);

			Place(4001);
			Assert.Equal((false, true), (Visible<SeatDetailSubView>(), Visible<LightDetailSubView>()));
			view.NextPreviewItemButton.onClick.Invoke(); // back to the chair
			Assert.Equal((true, false), (Visible<SeatDetailSubView>(), Visible<LightDetailSubView>()));
			c.Resolve<SelectionManager>().DeselectAll();
			Assert.False(view.ItemDetailView.activeSelf);
		}

		[Fact]
		public void AColourPickedRecoloursTheSelectedItemsColorablesOnly()
		{
			var other = Place(4001, Vector3.one, show: false);
			var spot = Place(4001);
			var shade = new GameObject("Shade");
			shade.transform.SetParent(spot.transform);
			var paint = shade.AddComponent<ColorableAffectMaterialColor>();
			paint.Renderer = shade.AddComponent<MeshRenderer>();
			paint.Renderer.sharedMaterial = new Material(Shader.Find("Standard"));
			shade.AddComponent<ColorableAffectEmissionColor>().AffectedMaterialIndices = new[] { 0 };
			spot.GetComponent<Colorable>().Initialize(); // finds the parts added

			view.ColorPickerControl.CurrentColor = Color.red;
			Assert.Equal(Color.red, spot.GetComponent<Light>().color);
			Assert.Equal(Color.red, paint.Renderer.material.color);
			Assert.Equal(Color.red.ToString(), paint.Renderer.material.GetColor("_EmissionColor").ToString());
			Assert.NotEqual(Color.red, other.GetComponent<Light>().color);
		}

		[Fact]
		public void APlaceholderGetsATextureFileAndItsScaleThroughItsSubView()
		{
			var item = Place(5001);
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
			var item = Place(5001);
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
			var spot = Place(4001).GetComponent<Light>();
			Sub<LightDetailSubView>().LightButtonToggle.isOn = false;
			Assert.False(spot.enabled);
			GameObject.Find("ToolsUISystem/LightToggle").GetComponent<Toggle>().isOn = true; // every item light
			Assert.True(spot.enabled);

			GameObject.Find("LoadSceneUI/leadLightToggle").GetComponent<Toggle>().isOn = true;
			GameObject.Find("LoadSceneUI/ambientLightSlider").GetComponent<Slider>().value = 0.5f;
			var lights = c.Resolve<LightManager>();
			var saved = lights.GetCurrentLightSetting();
			Assert.Equal((0.5f, true), (saved.AmbientLightIntensity, saved.KeyLightIsOn));

			lights.LoadLightSetting(new LightSetting(0.8f, 1f, 1f, true, false)); // as a preset loads: the same setting reads back
			var loaded = lights.GetCurrentLightSetting();
			Assert.Equal((0.8f, false, true), (loaded.AmbientLightIntensity, loaded.KeyLightIsOn, loaded.FillLightIsOn));
			Assert.False(GameObject.Find("LoadSceneUI/leadLightToggle").GetComponent<Toggle>().isOn);
		}

		[Fact]
		public void AStreamUrlTypedInTheSubViewOpensTheScreensPlayerAndTheTvLogoGoes()
		{
			var screen = Place(7001).GetComponent<StreamViewer>();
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
			var head = new GameObject("Head").AddComponent<Rotateable>();
			head.transform.SetParent(Place(4001, show: false).transform, false);
			head.RotateableInX = true;
			head.RotateableInY = head.RotateAroundParentY = true;

			head.RotateEulerX(30f);
			head.RotateEulerY(90f);
			head.RotateEulerZ(45f); // not allowed
			var saved = new RotatableMessagePack(head);
			Assert.Equal((30f, 90f, 0f), (MathF.Round(saved.RotationX), MathF.Round(saved.RotationY), MathF.Round(saved.RotationZ)));
			Assert.True(saved.RotAroundParentY);
			Assert.Equal(90f, head.transform.parent.localEulerAngles.y, 3); // the whole light turned
			Assert.Equal(0f, head.transform.localEulerAngles.y, 3);
		}
	}
}
