/*
 * Saves a JPG screenshot to a gallery folder when the screenshot key is released. LateTick starts
 * TakeScreenshot, which first runs ScreenshotPreparation: it records fullscreen and VR state,
 * hides excluded objects, shows always-included ones, forces fullscreen and turns off the VR
 * camera. RecordScreen then captures at end of frame, writes the file and calls Reset to undo
 * those changes. The takingScreenshot flag is set in preparation and cleared in Reset, so no
 * second capture starts meanwhile.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using Manager;
using UniRx;
using UnityEngine;
using Zenject;

using Plugins.Spaghetti.GalreVik.Util.SmartKeys;
using Plugins.Spaghetti.GalreVik.Cameras;
using Plugins.Spaghetti.GalreVik.UI.Systems.ScreenSystems;
using Plugins.Spaghetti.GalreVik.Util.FileSystem;
using Debug = UnityEngine.Debug;


namespace Systems.ScreenCapturing
{
	public class ScreenCaptureSystem : ILateTickable
	{
		private readonly IFileSystem fileSystem;
		private ScreenSystem screenSystem;

		private const string DefaultGalleryFolderName = "gallery";

		public bool Surround;
		public DirectoryInfo Folder;

		/// <summary>
		/// Not injected here; it must be assigned before the first screenshot, since preparation
		/// and Reset read it.
		/// </summary>
		public CameraSystem cameraSystem;

		/// <summary>
		/// The bool is filled during a capture with each object's activeSelf, so the object can be
		/// restored afterwards.
		/// </summary>
		public readonly System.Collections.Generic.Dictionary<ExcludeFromScreenshot, bool> ExcludeFromScreenshot =
			new System.Collections.Generic.Dictionary<ExcludeFromScreenshot, bool>();

		public readonly System.Collections.Generic.Dictionary<AlwaysIncludeInScreenshot, bool>
			AlwaysIncludeInScreenshot =
				new System.Collections.Generic.Dictionary<AlwaysIncludeInScreenshot, bool>();

		public ReactiveProperty<byte[]> ScreenBytesForWeb = new ReactiveProperty<byte[]>();

		private bool takingScreenshot = false;
		private WaitForEndOfFrame frameEnd = new WaitForEndOfFrame();
		private bool wasFullScreen;
		private bool wasInVR;
		private bool isDirty;
		public bool ManualTrigger;

		[Inject]
		public ScreenCaptureSystem(IFileSystem fileSys, ScreenSystem screenSystem)
		{
			fileSystem = fileSys;
			this.screenSystem = screenSystem;
		}

		public void LateTick()
		{

			// A value fetched through GetScreenshotForWebInBytes is cleared on the next LateTick,
			// together with ManualTrigger.
			if (isDirty) { 
				ScreenBytesForWeb.Value = null;
				isDirty = false;
				ManualTrigger = false;
			}

			if (SmartKeys.GetUp.Screenshot && !takingScreenshot)
			{
				MainThreadDispatcher.StartCoroutine(TakeScreenshot());
			}
		}

		public void ScreenshotPreparation()
		{
			takingScreenshot = true;

			//SIDE EFFECTS
			wasFullScreen = cameraSystem.AvatarCamera.Fullscreen;

			wasInVR = false;
			if (cameraSystem.VRCam != null)
				wasInVR = cameraSystem.VRCam.Camera.enabled;

			//Disable excluded objects (menu, ...)
			DisableExlusions();

			EnableInclusions();

			if (!cameraSystem.AvatarCamera.Fullscreen)
				cameraSystem.AvatarCamera.ToFullscreen();

			if (cameraSystem.VRCam != null)
				if (cameraSystem.VRCam.Camera.enabled)
					cameraSystem.VRCam.Camera.enabled = false;
		}

		public byte[] GetScreenshotForWebInBytes()
		{
			isDirty = true;
			return ScreenBytesForWeb.Value;
		}

		public IEnumerator TakeScreenshot()
		{
			ManualTrigger = true;
			ScreenshotPreparation();
			yield return MainThreadDispatcher.StartCoroutine(RecordScreen());
		}

		public IEnumerator RecordScreen()
		{
			// Waiting for end of frame means the frame rendered with the preparation changes is
			// complete when ReadPixels copies the screen.
			yield return frameEnd;

			var galleryFolder = GetGalleryFolder();
			if (!string.IsNullOrEmpty(galleryFolder))
			{
				var imageFileFullPath = Path.Combine(galleryFolder, DateTime()+".jpg");
				
				Debug.Log("Initiated screenshot to " + imageFileFullPath);

				// Create a texture the size of the screen, ARGB32 format
				Texture2D tex = new Texture2D(UnityEngine.Screen.width, UnityEngine.Screen.height,
					TextureFormat.ARGB32, true);
				// The texture is destroyed right after JPG encoding at quality 100, so only the
				// encoded bytes outlive this block.
				tex.ReadPixels(new Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height), 0, 0, true);
				// Upload to GPU for renderer access.
				tex.Apply();
				// Convert to JPG
				var tga = tex.EncodeToJPG(100);
				UnityEngine.Object.Destroy(tex);

				// Write out the JPG.
				System.IO.File.WriteAllBytes(imageFileFullPath, tga);
			}
			else
			{
				Debug.LogError("Unable to create directory for screenshots");
			}

			// One more frame passes before Reset, which runs whether or not a gallery folder was
			// found.
			yield return null;
			Reset();
		}

		private void Reset()
		{
			// Only a view that was not fullscreen before is put back into split screen beside the
			// top-down camera.
			if (!wasFullScreen)
			{
				cameraSystem.AvatarCamera.ToLeftScreen();
				screenSystem.ToSplitscreen(cameraSystem.AvatarCamera, cameraSystem.TopdownCamera);
			}

			if (cameraSystem.VRCam != null)
				if (wasInVR)
					cameraSystem.VRCam.Camera.enabled = true;
			RestoreExlusions();
			RestoreInclusions();
			takingScreenshot = false;
		}

		private string GetGalleryFolder()
		{
			var targetDir = fileSystem.GetDefaultWriteableDirectory();
			if (string.IsNullOrEmpty(targetDir))
			{
				Debug.LogError("Unable to find writeable location for screenshots");
				return null;
			}

			targetDir = Path.Combine(targetDir, DefaultGalleryFolderName);
			if (!fileSystem.TryEnsureDirectoryExistsAndHasWriteAccess(targetDir))
			{
				Debug.LogError("Unable to create directory for screenshots at " + targetDir);
				return null;
			}

			return targetDir;
		}

		private void DisableExlusions()
		{
			// Keys are copied with ToArray because the loop writes dictionary values, which would
			// invalidate a live Keys enumerator; the restore loops only read.
			foreach (ExcludeFromScreenshot obj in ExcludeFromScreenshot.Keys.ToArray())
			{
				ExcludeFromScreenshot[obj] = obj.gameObject.activeSelf;
				obj.gameObject.SetActive(false);
				Debug.Log(obj.name + " ausgeschalten");
			}
		}

		private void RestoreExlusions()
		{
			foreach (ExcludeFromScreenshot obj in ExcludeFromScreenshot.Keys)
			{
				obj.gameObject.SetActive(ExcludeFromScreenshot[obj]);
			}
		}

		private void EnableInclusions()
		{
			foreach (AlwaysIncludeInScreenshot obj in AlwaysIncludeInScreenshot.Keys.ToArray())
			{
				AlwaysIncludeInScreenshot[obj] = obj.gameObject.activeSelf;
				obj.gameObject.SetActive(true);
			}
		}

		private void RestoreInclusions()
		{
			foreach (AlwaysIncludeInScreenshot obj in AlwaysIncludeInScreenshot.Keys)
			{
				obj.gameObject.SetActive(AlwaysIncludeInScreenshot[obj]);
			}
		}

		/// <summary>
		/// The invariant culture prints month/day/year hours:minutes:seconds; slashes and colons
		/// become dashes and the space an underscore, e.g. 13:05:09 becomes 13-05-09.
		/// </summary>
		private string DateTime()
		{
			// prevent filename issues with ToString()
			return System.DateTime.Now.ToString(CultureInfo.InvariantCulture)
				.Replace("/", "-")
				.Replace(" ", "_")
				.Replace(":", "-");
		}

		/// <summary>
		/// Calls are compiled away unless DEBUG_SCREENCAPTURESYSTEM is defined.
		/// </summary>
		[System.Diagnostics.Conditional("DEBUG_SCREENCAPTURESYSTEM")]
		private static void Log(string msg)
		{
			Debug.Log(String.Format("#{0}#{1}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType, msg));
		}
	}
}
