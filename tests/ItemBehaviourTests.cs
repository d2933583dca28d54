using System;
using System.IO;
using System.Linq;
using Frameworks.AddressableAssetSystem;
using Main.Galmeno.Application.Model.Behaviour;
using Model.Behaviour;
using Systems.Persistence.MessagePacks;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Galmeno.Tests
{
	// J13 placeholder texture and scale, J38 stream screens, light angles (the detail view, its sub-views, the colour
	// and light switches wait for LightManager, which waits for Room, RoomSystem, SelectionManager and AvatarSystem).
	public class ItemBehaviourTests
	{
		static readonly byte[] Png2x2 = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "data", "placeholder2x2.png"));

		public ItemBehaviourTests() => EngineLoop.Attach();

		// an item of the shipped catalogue, as placing it would create it
		static Item CatalogueItem(string key) => Object.Instantiate(AddressablesMetaLoader.LoadCatalog().AddressableItemPrefabCatalog
			.Single(p => p.AddressableKey == key).Prefab).GetComponent<Item>();

		static Texture2D MainTexture(Component c) => (Texture2D)c.GetComponent<Renderer>().material.mainTexture;

		[Fact]
		public void APlaceholderCarriesA2x2PngAndItsScaleIntoThePresetAndBack()
		{
			var item = CatalogueItem("Items/Placeholder");
			var placeholder = item.GetComponent<Placeholder>();
			placeholder.SetTextureDataToMaterial(Png2x2, 0, false); // a small file: no scale popup
			placeholder.SetScale(new Vector3(2f, 1.5f, 0.5f));
			Assert.Equal((2, 2), (MainTexture(placeholder).width, MainTexture(placeholder).height));
			Assert.Equal(Color.blue, MainTexture(placeholder).GetPixel(0, 0)); // bottom left of the file
			Assert.Equal(Color.green, MainTexture(placeholder).GetPixel(1, 1));

			var saved = new PlaceholderGroupMessagePack(item).PlaceholderMessagePacks.Single();
			Assert.Equal(new Vector3(2f, 1.5f, 0.5f), saved.scale);

			// loading the preset, as PresetImporter does
			var copy = CatalogueItem("Items/Placeholder").GetComponent<Placeholder>();
			copy.SetScale(saved.scale);
			copy.SetRawTextureDataToMaterial(saved.textures[0].Width, saved.textures[0].Height, saved.textures[0].Data, 0);
			Assert.Equal(MainTexture(placeholder).GetPixels(), MainTexture(copy).GetPixels());
			Assert.Equal(saved.scale, copy.GetScale());
		}

		[Fact]
		public void ALargePlaceholderImageIsScaledDownKeepingItsAspect()
		{
			var placeholder = CatalogueItem("Items/Placeholder").GetComponent<Placeholder>();
			var big = new Texture2D(1024, 2048);
			big.SetPixels(Enumerable.Range(0, 1024 * 2048).Select(i => i < 1024 * 1024 ? Color.red : Color.blue).ToArray());
			placeholder.SetTextureDataToMaterial(big.EncodeToPNG(), 0, true); // confirmed in the scale popup

			var scaled = MainTexture(placeholder);
			Assert.Equal((512, 1024), (scaled.width, scaled.height));
			Assert.Equal(Color.red, scaled.GetPixel(10, 10));
			Assert.Equal(Color.blue, scaled.GetPixel(500, 1000));

			placeholder.SetTextureDataToMaterial(Png2x2, 0, true); // smaller than the limit: unchanged
			Assert.Equal(2, MainTexture(placeholder).width);
		}

		[Fact]
		public void AStreamUrlOpensTheScreensPlayerAndTheTvLogoGoesWhenItPlays()
		{
			var screen = new GameObject("Screen").AddComponent<StreamViewer>();
			var tv = screen.gameObject.AddComponent<TvLogo>();
			tv.StreamViewer = screen;
			tv.Logo = new GameObject("Logo");
			EngineLoop.RunFrame();
			Assert.True(tv.Logo.activeSelf); // nothing opened yet

			screen.SetStreamURL("https://example.org/live.m3u8"); // as a loaded preset sets it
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
			head.transform.SetParent(CatalogueItem("Items/Spotlight").transform, false);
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
