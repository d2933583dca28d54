using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using ImaginationOverflow.UniversalFileAssociation;
using Infrastructure.LoginAuthentication.Licensing;
using Plugins.Spaghetti.GalreVik.UI.Notifications;
using Plugins.Spaghetti.GalreVik.Util.Serialization;
using Systems.Persistence;
using Systems.Persistence.MessagePacks;
using Systems.Persistence.Presets;
using UI.Settings.SettingDialogs;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Web;
using Xunit;
using Zenject;

namespace Galmeno.Tests
{
	// J18 save / new project / event data, J19 open, J20 load from a URL, J23 import presets.
	public class ProjectFileTests : IDisposable
	{
		readonly string folder = Directory.CreateTempSubdirectory("galmeno").FullName;
		DiContainer c;

		public void Dispose() => Directory.Delete(folder, true);

		string File(string name) => Path.Combine(folder, name);

		PresetSystem Presets => c.Resolve<PresetSystem>();

		DiContainer Start(bool fullLicence = true)
		{
			c = TestScene.Start();
			if (fullLicence)
				c.Resolve<License>().SetFullVersion();
			return c;
		}

		static void Click(Component widget) =>
			ExecuteEvents.Execute(widget.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);

		static void Ctrl(KeyCode key)
		{
			Input.Hold(KeyCode.LeftControl);
			Input.Press(key);
			EngineLoop.RunFrames(2);
			Input.Release(KeyCode.LeftControl);
		}

		static IEnumerable<string> Names(Dictionary<string, Preset> presets) => presets.Values.Select(p => p.Name).OrderBy(n => n);

		static void Run(System.Collections.IEnumerator routine)
		{
			while (routine.MoveNext())
				EngineLoop.RunFrame();
		}

		static bool Shown(string message) => UnityEngine.Object.FindObjectsOfType<Text>().Any(t => t.text.StartsWith(message));

		string WriteProject(string name, params string[] presets)
		{
			var project = new Project(new Systems.Persistence.MessagePacks.Event { Pax = "80" }, presets.ToDictionary(p => p, p => new Preset { Name = p, SceneFileName = "Saal" }), new Dictionary<string, Plugins.GalreVik.BoxImporter.Box>());
			System.IO.File.WriteAllBytes(File(name), Serializer.Serialize(project));
			return File(name);
		}

		[Fact]
		public void AProjectSavedFromTheSettingsDialogOpensInAFreshStart()
		{
			Start();
			Presets.AddPreset(new Preset { Name = "Gala", SceneFileName = "Saal" });
			Presets.AddPreset(new Preset { Name = "Kino", SceneFileName = "Saal" });
			var dialog = UnityEngine.Object.FindObjectOfType<ProjectSettingsDialog>();
			dialog.CustomerNameInputField.text = "Muster AG";
			dialog.PaxInputField.text = "120";
			SFB.StandaloneFileBrowser.Answer(File("fest.alvavo"));
			Click(dialog.SaveButton);
			Assert.True(Shown("Neues Projekt angelegt"));

			Start();
			Assert.Equal(0, Presets.Count);
			SFB.StandaloneFileBrowser.Answer(File("fest.alvavo"));
			Ctrl(KeyCode.O);
			Assert.Equal(new[] { "Gala", "Kino" }, Names(Presets.PresetsAsDictionary()));
			var ev = c.Resolve<ActiveEvent>().Event;
			Assert.Equal(("Muster AG", "120"), (ev.CustomerName, ev.Pax));
			Assert.Equal("120", UnityEngine.Object.FindObjectOfType<ProjectSettingsDialog>().PaxInputField.text);
		}

		[Fact]
		public void WithoutTheFullLicenceSavingWritesNothingAndAsksForNoFile()
		{
			Start(false);
			SFB.StandaloneFileBrowser.Answer(File("demo.alvavo"));
			Ctrl(KeyCode.S);
			Click(UnityEngine.Object.FindObjectOfType<ProjectSettingsDialog>().SaveButton);
			Assert.False(System.IO.File.Exists(File("demo.alvavo")));
			Assert.Equal(File("demo.alvavo"), SFB.StandaloneFileBrowser.SaveFilePanel("", "", "", "")); // no dialog took the answer
		}

		[Fact]
		public void AFileThatIsNoProjectShowsTheErrorAndLoadsNothing()
		{
			Start();
			System.IO.File.WriteAllText(File("notes.alvavo"), "no project");
			SFB.StandaloneFileBrowser.Answer(File("notes.alvavo"));
			Ctrl(KeyCode.O);
			Assert.True(Shown("Projekt konnte nicht geladen werden (Datei fehlerhaft):" + File("notes.alvavo")));
			Assert.Null(c.Resolve<ProjectSystem>().Project.ProjectFilePath);
		}

		[Fact]
		public void ImportTakesOnlyTheTickedPresetsAndRewritesTheProject()
		{
			Start();
			var own = WriteProject("own.alvavo", "Gala");
			SFB.StandaloneFileBrowser.Answer(own);
			Ctrl(KeyCode.O);
			var other = WriteProject("other.alvavo", "Kino", "Bankett");
			SFB.StandaloneFileBrowser.Answer(other);
			Click(GameObject.Find("PresetUISystem/importPresetButton").GetComponent<Button>());
			var dialogs = c.Resolve<NotificationSystem>().RegisteredDialogUISystem;
			var rows = dialogs.LayoutsImportLayoutParent.GetComponentsInChildren<Toggle>();
			Assert.Equal(2, rows.Length);
			rows.Single(r => r.GetComponentInChildren<TMPro.TMP_Text>().text == "Saal - Bankett").isOn = false;
			Click(dialogs.LayoutsImportOKButton);
			Assert.Equal(new[] { "Gala", "Kino" }, Names(Presets.PresetsAsDictionary()));
			Assert.Equal(new[] { "Gala", "Kino" }, Names(c.Resolve<ProjectSystem>().ReadProjectFile(own).Presets));
			Assert.False(dialogs.LayoutsImport.gameObject.activeSelf);
		}

		[Fact]
		public void AProjectLoadsFromAUrlThroughTheBrowserBridge()
		{
			Start(false);
			var tcp = new TcpListener(IPAddress.Loopback, 0);
			tcp.Start();
			var url = $"http://127.0.0.1:{((IPEndPoint)tcp.LocalEndpoint).Port}/";
			tcp.Stop();
			using var http = new HttpListener { Prefixes = { url } };
			http.Start();
			var body = System.IO.File.ReadAllBytes(WriteProject("web.alvavo", "Gala", "Kino"));
			Task.Run(async () =>
			{
				for (var n = 0; n < 2; n++)
				{
					var request = await http.GetContextAsync();
					request.Response.StatusCode = request.Request.Url.AbsolutePath == "/default.alvavo" ? 200 : 404;
					request.Response.OutputStream.Write(body);
					request.Response.Close();
				}
			});
			var browser = UnityEngine.Object.FindObjectOfType<Browser>();
			Run(browser.LoadProjectBP(null, url + "missing.alvavo", ""));
			Assert.Equal(0, Presets.Count);
			Run(browser.LoadProjectBP(null, url + "default.alvavo", ""));
			Assert.Equal(new[] { "Gala", "Kino" }, Names(Presets.PresetsAsDictionary()));
			Assert.Equal("80", c.Resolve<ActiveEvent>().Event.Pax);
		}

		[Fact]
		public void AFileHandedOverByTheSystemIsOpened()
		{
			Start(false);
			var path = WriteProject("launch.alvavo", "Gala");
			FileAssociationManager.Instance.Activate(path);
			EngineLoop.RunFrame();
			FileAssociationManager.Instance.Activate(null); // the plug-in keeps its launch file for later listeners: none for the next tests
			Assert.Equal(path, c.Resolve<ProjectSystem>().Project.ProjectFilePath);
			Assert.Equal(1, Presets.Count);
		}
	}
}
