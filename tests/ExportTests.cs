using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Galmeno.Tests
{
	// J29: the screenshot key, from the program's start.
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
	}
}
