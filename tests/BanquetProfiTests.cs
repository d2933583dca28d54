using System;
using System.IO;
using System.Linq;
using System.Threading;
using BanquetProfiServer;
using UI.Export;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Galmeno.Tests
{
	// J26–J28: the export panel against the BanquetProfi replacement, from the program's start.
	public class BanquetProfiTests : IDisposable
	{
		readonly BpServer server = new BpServer("planer", "geheim");
		readonly UIExportSystem panel;

		public BanquetProfiTests()
		{
			server.AddEvent(7, DateTime.Today, "Hochzeit", "Muster");
			server.AddEvent(8, DateTime.Today.AddDays(40), "Gala", "Beispiel");
			server.AddProcess(7, "Bestuhlung", "Mobiliar", new BpServer.Article { ID = "101", UUID = "u-101", Name = "Stuhl", Count = 20 });
			TestScene.Start();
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
