using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Galmeno.Tests
{
	// J29: the screenshot key, J30: the SVG plan, from the program's start.
	public class ExportTests : IDisposable
	{
		public void Dispose() => TestScene.Clear();

		[Fact]
		public void TheScreenshotKeyWritesADecodableJpgIntoTheGallery()
		{
			var files = TestScene.Start().Resolve<Plugins.Spaghetti.GalreVik.Util.FileSystem.IFileSystem>();
			var gallery = new DirectoryInfo(Path.Combine(files.GetDefaultWriteableDirectory(), "gallery"));
			var before = gallery.Exists ? gallery.GetFiles().Length : 0;
			Input.Press(KeyCode.F12);
			EngineLoop.RunFrames(3);
			var shot = gallery.GetFiles("*.jpg").OrderBy(f => f.LastWriteTime).Last();
			Assert.Equal(before + 1, gallery.GetFiles().Length);
			var texture = new Texture2D(2, 2);
			Assert.True(texture.LoadImage(File.ReadAllBytes(shot.FullName)));
			Assert.Equal((Screen.width, Screen.height), (texture.width, texture.height));
		}

		[Fact]
		public void CtrlPWritesTheRoomsPlanAsSvgIntoTheLayouts()
		{
			var files = TestScene.Start().Resolve<Plugins.Spaghetti.GalreVik.Util.FileSystem.IFileSystem>();
			RoomTests.Choose("Festsaal");
			var layouts = Directory.CreateDirectory(Path.Combine(files.GetDefaultWriteableDirectory(), "layouts"));
			Array.ForEach(layouts.GetFiles("Layout_Plan_Festsaal_*.svg"), f => f.Delete());
			Input.Hold(KeyCode.LeftControl);
			Input.Press(KeyCode.P);
			EngineLoop.RunFrames(3);
			Input.Release(KeyCode.LeftControl);
			var plan = Assert.Single(layouts.GetFiles("Layout_Plan_Festsaal_*.svg"));
			Assert.Contains("<title>Floor</title>", File.ReadAllText(plan.FullName));
		}
	}
}
