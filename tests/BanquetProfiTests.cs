using System;
using System.Linq;
using System.Threading;
using BanquetProfiServer;
using MessagePack;
using MessagePack.Resolvers;
using Plugins.Spaghetti.GalreVik.BpConnect;
using Plugins.Spaghetti.GalreVik.BpConnect.GET.Events;
using Plugins.Spaghetti.GalreVik.BpConnect.GET.Process;
using Plugins.Spaghetti.GalreVik.BpConnect.GET.Stock;
using Plugins.Spaghetti.GalreVik.BpConnect.PUT.UpdateProcess;
using Plugins.Spaghetti.GalreVik.MessagePacks;
using UniRx;
using UnityEngine;
using Welnotia.Data.Events;
using Xunit;
using Status = Plugins.Spaghetti.GalreVik.BpConnect.BpConnectionStatus.ConnectionStatus;

namespace Galmeno.Tests
{
	// J26/J27: the BanquetProfi connection against its replacement (BpInterface itself waits for the placed items).
	public class BanquetProfiTests : IDisposable
	{
		readonly BpServer server = new BpServer("planer", "geheim");
		static readonly MessagePackSerializerOptions Options = MessagePackSerializerOptions.Standard.WithResolver(CompositeResolver.Create(
			PluginsGoinPlacesResolver.Instance, BuiltinResolver.Instance, AttributeFormatterResolver.Instance, PrimitiveObjectResolver.Instance));
		static readonly DateTime Day = new DateTime(2025, 6, 14);

		public BanquetProfiTests()
		{
			EngineLoop.Attach();
			server.AddEvent(7, Day, "Hochzeit", "Muster");
			server.AddEvent(8, Day.AddDays(40), "Gala", "Beispiel");
			server.SetStock("101", "Stuhl", 50);
			server.SetStock("202", "Tisch", 8);
			server.AddProcess(7, "Bestuhlung", "Mobiliar", new BpServer.Article { ID = "101", UUID = "u-101", Name = "Stuhl", Count = 20 });
		}

		public void Dispose() => server.Dispose();

		static T Wait<T>(Func<T> result) where T : class
		{
			for (var until = DateTime.Now.AddSeconds(10); result() == null && DateTime.Now < until; Thread.Sleep(1))
				EngineLoop.RunFrame();
			return result();
		}

		BpConnection Connect(string password = "geheim", int? port = null)
		{
			var connection = new BpConnection("127.0.0.1", port ?? server.Port, "planer", password);
			object answer = null;
			connection.Connect(s => answer = s, e => answer = e);
			Wait(() => answer);
			return connection;
		}

		T Get<T>(BpConnection connection, BpCommand command)
		{
			BpResponse response = null;
			connection.SendGet(command, r => response = r, e => throw e.Exception);
			return MessagePackSerializer.Deserialize<T>(MessagePackSerializer.ConvertFromJson(Wait(() => response).WWW.text, Options), Options);
		}

		[Fact]
		public void EventsOfADateRangeAndTheProcessesOfOneAreLoaded()
		{
			var connection = Connect();
			Assert.True(connection.Connected);
			var events = Get<BpEventList>(connection, new BpGetEventsCommand(Day.AddDays(-1), Day.AddDays(1))).Events.Select(e => new AlvaVoEvent(e)).ToList();
			Assert.Equal((7, Day, "Hochzeit", true), (events.Single().ID.Value, events[0].Date.Value, events[0].Reason, events[0].IsAlvaVoEvent.Value));

			var process = new AlvaVoEventProcess(Get<BpProcessList>(connection, new BpGetProcessesCommand(7)).Processes.Single());
			Assert.Equal((7, Day, "Bestuhlung", "Mobiliar", 1), (process.EventID.Value, process.ProcessDate.Value, process.ProcessName, process.ProcessType, process.VariantIndex.Value));
			var chairs = process.Articles.Single();
			Assert.Equal((101, 20, 50, 30), (chairs.ID.Value, chairs.Count.Value, chairs.Stock.Value, chairs.Remaining.Value));
		}

		[Fact]
		public void AnExportedLayoutBecomesAProcessOfTheEvent()
		{
			var connection = Connect();
			var list = new BpUpdateProcessList { Processes = new[] { new BpUpdateProcess { EventID = "8", ProcessDate = "24.07.2025", ProcessName = "AlvaVo-Saal", Articles = new[] {
				new BpUpdateProcessArticle { ID = "101", UUID = "u-101", Name = "Stuhl", Count = "3" }, new BpUpdateProcessArticle { ID = "202", UUID = "u-202", Name = "Tisch", Count = "1" } } } } };
			BpResponse response = null;
			connection.SendPost(new BpUpdateProcessCommand(), MessagePackSerializer.SerializeToJson(list, Options), r => response = r, e => throw e.Exception);
			Assert.NotNull(Wait(() => response));

			var stored = server.Processes.Single(p => p.EventID == 8);
			Assert.Equal(("AlvaVo-Saal", 3, 1), (stored.Name, stored.Articles.Single(a => a.ID == "101").Count, stored.Articles.Single(a => a.ID == "202").Count));
			var stock = connection.SendGet(new BpGetStockCommand(Day.AddDays(40), Day.AddDays(40), 202), null, null, BpConnection.VeryLongTTL)
				.Select(www => MessagePackSerializer.Deserialize<BpStockArticleList>(MessagePackSerializer.ConvertFromJson(www.text, Options), Options).StockArticles.Single());
			BpStockArticle? tables = null;
			stock.Subscribe(a => tables = a);
			Wait(() => tables.HasValue ? "" : null);
			Assert.Equal(("8", "7"), (tables.Value.Stock, tables.Value.Remaining));
		}

		[Fact]
		public void AClosedPortOrAWrongPasswordIsAConnectionError()
		{
			var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			listener.Start();
			var closed = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			BpConnectionError error = null;
			var connection = new BpConnection("127.0.0.1", closed, "planer", "geheim");
			connection.Connect(_ => { }, e => error = e);
			Assert.Equal(Status.ERROR_7_HTTP_CONNECTION, Wait(() => error).Status.Value);
			Assert.False(connection.Connected);

			error = null;
			connection = new BpConnection("127.0.0.1", server.Port, "planer", "falsch");
			connection.Connect(_ => { }, e => error = e);
			Assert.Equal(Status.ERROR_4_CREDENTIALS_INVALID, Wait(() => error).Status.Value);
		}
	}
}
