using System;
using System.IO;
using System.Linq;
using System.Threading;
using BanquetProfiServer;
using UI.Export;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using Xunit;

namespace Galmeno.Tests
{
	// J26–J28: the export panel against the BanquetProfi replacement, from the program's start.
	public class BanquetProfiTests : IDisposable
	{
		readonly BpServer server = new BpServer("planer", "geheim");
		readonly UIExportSystem panel;
		readonly Manager.PlacementManager placement;

		public BanquetProfiTests()
		{
			server.AddEvent(7, DateTime.Today, "Hochzeit", "Muster");
			server.AddEvent(8, DateTime.Today.AddDays(40), "Gala", "Beispiel");
			server.AddProcess(7, "Bestuhlung", "Mobiliar", new BpServer.Article { ID = "101", UUID = "u-101", Name = "Stuhl", Count = 20 });
			placement = TestScene.Start().Resolve<Manager.PlacementManager>();
			GameObject.Find("BPExportOnOffSwitch").GetComponent<Toggle>().isOn = true;
			panel = UnityEngine.Object.FindObjectOfType<UIExportSystem>();
		}

		public void Dispose()
		{
			server.Dispose();
			TestScene.Clear();
		}

		static void Click(Component button) => ExecuteEvents.Execute(button.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);

		static void Wait(Func<bool> done)
		{
			for (var until = DateTime.Now.AddSeconds(10); !done() && DateTime.Now < until; Thread.Sleep(1))
				EngineLoop.RunFrame();
		}

		static string[] Dialogs() => GameObject.Find("DialogsCanvas").GetComponentsInChildren<Text>().Select(t => t.text).ToArray();

		void Connect(int port)
		{
			panel.BpServerIPInputField.text = "127.0.0.1";
			panel.BpServerPortInputField.GetComponent<InputField>().text = port.ToString();
			panel.BpServerLoginNameInputField.text = "planer";
			panel.BpServerLoginPWInputField.text = "geheim";
			Click(panel.BpSettingsConnect);
		}

		[Fact]
		public void ConnectingAndLoadingEventsListsTheServersEventsAndProcesses()
		{
			Connect(server.Port);
			Wait(() => Dialogs().Any(t => t.Contains("Artikel")));
			Click(panel.LoadEventsButton);
			Wait(() => panel.ChooseVorgangDropdown.options.Count > 0);
			Assert.Contains("Hochzeit", panel.ChooseEventDropdown.options.Single().text);
			Assert.Contains("Bestuhlung", panel.ChooseVorgangDropdown.options.Single().text);
			Assert.Contains("1 Veranstaltung geladen", Dialogs());
		}

		[Fact]
		public void LoadingEventsFromTheThirtyFirstOfFebruaryListsTheEventsUpToTheMonthsLastDay()
		{
			Connect(server.Port);
			Wait(() => Dialogs().Any(t => t.Contains("Artikel")) && panel.LoadEventsButton.IsInteractable());
			var year = DateTime.Today.Year;
			foreach (var (field, text) in new[] { (panel.DateFromAInputField, "31"), (panel.DateFromBInputField, "2"), (panel.DateFromCInputField, $"{year - 1}"),
				(panel.DateToAInputField, "31"), (panel.DateToBInputField, "2"), (panel.DateToCInputField, $"{year + 1}") })
				field.GetComponent<InputField>().text = text;
			Click(panel.LoadEventsButton);
			Wait(() => panel.ChooseEventDropdown.options.Count > 1);
			Assert.Collection(panel.ChooseEventDropdown.options, o => Assert.Contains("Hochzeit", o.text), o => Assert.Contains("Gala", o.text));
			Assert.Contains("2 Veranstaltungen geladen", Dialogs());
		}

		// places items of the catalogue at the points, as PlacementTests does
		void Place(int subcategory, int prefab, params float[] xz)
		{
			GameObject.Find("SubcategoryDropdown").GetComponent<TMP_Dropdown>().value = subcategory;
			GameObject.Find("ItemPrefabDropdown").GetComponent<TMP_Dropdown>().value = prefab;
			for (int i = 0; i < 100 && !placement.IsPlacing; i++)
				EngineLoop.RunFrame();
			for (int i = 0; i < xz.Length; i += 2)
			{
				TestScene.ClickPlan(xz[i], xz[i + 1]);
				EngineLoop.RunFrames(10);
			}
			Input.Press(KeyCode.Escape);
			EngineLoop.RunFrames(2);
		}

		// J27: a layout of 3 chairs and 1 table exported into the chosen process
		[Fact]
		public void ExportingTheLayoutWritesItsArticleCountsIntoTheProcess()
		{
			RoomTests.Choose("Festsaal");
			Place(0, 1, 0, 0, 2, 0, 4, 0);
			Place(1, 1, 0, 5);
			Connect(server.Port);
			Wait(() => Dialogs().Any(t => t.Contains("Artikel")));
			Click(panel.LoadEventsButton);
			Wait(() => panel.ChooseVorgangDropdown.options.Count > 0);
			Click(panel.ExportEventDataButton);
			Wait(() => server.Processes.Single().Articles.Count != 1);
			Assert.Equal(new[] { ("1002", 1), ("2001", 3) }, server.Processes.Single().Articles.Select(a => (a.ID, a.Count)).OrderBy(a => a.ID));
		}

		// J28: the article list as CSV into the file chosen in the file dialog
		[Fact]
		public void TheCsvExportWritesTheHeaderAndOneRowPerArticle()
		{
			RoomTests.Choose("Festsaal");
			Place(0, 1, 0, 0, 2, 0);
			var file = Path.Combine(Path.GetTempPath(), "Artikel.csv");
			SFB.StandaloneFileBrowser.Answer(file);
			Click(panel.ExportArticleListCSV);
			EngineLoop.RunFrames(2);
			Assert.Equal(new[] { "Name:,ID:,Anzahl:", "Bankettstühle Classic,2001,2" }, File.ReadAllLines(file).Skip(1));
		}

		[Fact]
		public void AClosedPortGivesTheConnectionErrorDialog()
		{
			var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			listener.Start();
			var closed = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			Connect(closed);
			Wait(() => Dialogs().Any(t => t.StartsWith("Netzwerkfehler")));
			Assert.Contains($"Netzwerkfehler bei Verbindung mit 127.0.0.1:{closed}", Dialogs());
		}

		[Fact]
		public void LoadingEventsBeforeConnectingIsRefused()
		{
			Click(panel.LoadEventsButton);
			EngineLoop.RunFrame();
			Assert.Contains("Nicht mit Welnotia verbunden. Bitte verbinden Sie sich.", Dialogs());
		}
	}
}
