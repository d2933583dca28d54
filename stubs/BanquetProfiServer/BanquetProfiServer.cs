// Stands in for the BanquetProfi server (its HTTP API for AlvaVo): listens on 127.0.0.1 only, on a free port, checks
// the user's basic-authentication credentials and answers from what it holds in memory: events, their processes
// (with booked article counts) and the registered articles; it keeps no stock. Posted articles and processes are
// kept and answered from. Dates are written dd.MM.yyyy; queries use yyyy-MM-dd. Routes (JSON in the BanquetProfi
// shapes, keys as below):
//   GET  /connect                         200 when the credentials are accepted, else 401
//   GET  /events?from=&to=                {"children":[{"@ID","@Datum","@Anlass","@Veranstalter","@AlvaVo-VA","children":[article]}]}
//   GET  /processes?event=                {"children":[{"@Event_ID","@VG_Datum","@VG_Name","@VG_Typ","@VG_Variante","children":[article+"@UUID"]}]}
//   GET  /stock?from=&to=&id=             {"children":[]} (nothing is in stock)
//   GET  /articles                        {"children":[{"@ID","@Name","@Bestand","@VKnetto"}]}
//   POST /articles                        {"articles":[{"ID","Kategorie","Name","UUID"}]}: registers them
//   POST or PUT /processes                {"Vorgang":[{"Event_ID","VG_Datum","VG_Name","VG_Typ","Artikel":[{"Anzahl","ID","Name","UUID"}]}]}:
//                                         replaces the articles of the event's process of that name, or adds the process
// An article of an event or process reads {"@ID","@Name","@Anzahl","@Bestand","@Rest"}, Bestand and Rest empty (no stock).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace BanquetProfiServer
{
	public sealed class BpServer : IDisposable
	{
		public sealed class Article { public string ID, UUID, Name; public int Count; }
		public sealed class Process { public int EventID, Variant; public DateTime Date; public string Name, Type; public List<Article> Articles = new List<Article>(); }
		sealed class Event { public int ID; public DateTime Date; public string Reason, Host; public bool AlvaVo; }

		readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		readonly string authorization;
		readonly List<Event> events = new List<Event>();
		readonly List<Process> processes = new List<Process>();
		readonly Dictionary<string, JsonObject> registered = new Dictionary<string, JsonObject>();
		readonly object gate = new object();

		public BpServer(string user, string password)
		{
			authorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password));
			listener.Start();
			Task.Run(Serve);
		}

		public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

		public void AddEvent(int id, DateTime date, string reason, string host, bool alvaVo = true)
		{
			lock (gate) events.Add(new Event { ID = id, Date = date.Date, Reason = reason, Host = host, AlvaVo = alvaVo });
		}

		public void AddProcess(int eventID, string name, string type, params Article[] articles)
		{
			lock (gate)
			{
				var ev = events.First(e => e.ID == eventID);
				processes.Add(new Process { EventID = eventID, Date = ev.Date, Name = name, Type = type, Variant = processes.Count(p => p.EventID == eventID) + 1, Articles = articles.ToList() });
			}
		}

		public IReadOnlyList<Process> Processes { get { lock (gate) return processes.ToList(); } }

		async Task Serve()
		{
			while (true)
			{
				TcpClient client;
				try { client = await listener.AcceptTcpClientAsync(); }
				catch (Exception) { return; }
				_ = Task.Run(() => Answer(client));
			}
		}

		void Answer(TcpClient client)
		{
			using (client)
			using (var stream = client.GetStream())
			{
				var reader = new StreamReader(stream, Encoding.UTF8);
				var request = (reader.ReadLine() ?? "").Split(' ');
				var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				string line;
				while (!string.IsNullOrEmpty(line = reader.ReadLine()))
				{
					var colon = line.IndexOf(':');
					if (colon > 0) headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
				}
				// Content-Length counts bytes: read characters until their UTF-8 bytes reach it (an "×" is two bytes)
				var body = new StringBuilder();
				var chunk = new char[4096];
				for (int size = headers.TryGetValue("Content-Length", out var length) ? int.Parse(length) : 0, n;
					Encoding.UTF8.GetByteCount(body.ToString()) < size && (n = reader.Read(chunk, 0, chunk.Length)) > 0;) body.Append(chunk, 0, n);
				int code;
				string answer;
				try
				{
					lock (gate)
						(code, answer) = !headers.TryGetValue("Authorization", out var auth) || auth != authorization
							? (401, "{\"error\":\"Unauthorized\"}")
							: Route(request[0], request.Length > 1 ? request[1] : "/", body.ToString());
				}
				catch (Exception e) when (e is FormatException || e is System.Text.Json.JsonException || e is NullReferenceException || e is InvalidOperationException)
				{
					(code, answer) = (400, new JsonObject { ["error"] = e.Message }.ToJsonString());
				}
				var bytes = Encoding.UTF8.GetBytes(answer);
				var head = Encoding.ASCII.GetBytes($"HTTP/1.1 {code} {(code == 200 ? "OK" : code == 401 ? "Unauthorized" : code == 404 ? "Not Found" : "Bad Request")}\r\n" +
					$"Content-Type: application/json; charset=utf-8\r\nContent-Length: {bytes.Length}\r\nConnection: close\r\n\r\n");
				stream.Write(head, 0, head.Length);
				stream.Write(bytes, 0, bytes.Length);
			}
		}

		(int, string) Route(string method, string target, string body)
		{
			var parts = target.Split('?');
			var query = (parts.Length > 1 ? parts[1] : "").Split('&', StringSplitOptions.RemoveEmptyEntries)
				.Select(p => p.Split('=')).ToDictionary(p => p[0], p => p.Length > 1 ? Uri.UnescapeDataString(p[1]) : "");
			switch (method + " " + parts[0].TrimEnd('/'))
			{
				case "GET /connect": return (200, "{\"connected\":\"true\"}");
				case "GET /events": return (200, Children(EventsJson(Day(query["from"]), Day(query["to"]))));
				case "GET /processes": return (200, Children(processes.Where(p => p.EventID == int.Parse(query["event"])).Select(ProcessJson)));
				case "GET /stock": return (200, Children(new JsonNode[0]));
				case "GET /articles": return (200, Children(registered.Values.Select(a => (JsonNode)a.DeepClone())));
				case "POST /articles": Register(JsonNode.Parse(body)); return (200, "{\"registered\":\"true\"}");
				case "POST /processes":
				case "PUT /processes": Update(JsonNode.Parse(body)); return (200, "{\"updated\":\"true\"}");
				default: return (404, "{\"error\":\"Not Found\"}");
			}
		}

		static DateTime Day(string value) => DateTime.ParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture);
		static string Date(DateTime date) => date.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture);
		static string Children(IEnumerable<JsonNode> children) => new JsonObject { ["children"] = new JsonArray(children.ToArray()) }.ToJsonString();

		JsonObject ArticleJson(string id, string name, int count) => new JsonObject
		{
			["@ID"] = id, ["@Name"] = name, ["@Anzahl"] = count.ToString(),
			["@Bestand"] = "", ["@Rest"] = "",
		};

		IEnumerable<JsonNode> EventsJson(DateTime from, DateTime to) =>
			events.Where(e => e.Date >= from && e.Date <= to).Select(e => (JsonNode)new JsonObject
			{
				["@ID"] = e.ID.ToString(), ["@Datum"] = Date(e.Date), ["@Anlass"] = e.Reason, ["@Veranstalter"] = e.Host,
				["@AlvaVo-VA"] = e.AlvaVo ? "true" : "false",
				["children"] = new JsonArray(processes.Where(p => p.EventID == e.ID).SelectMany(p => p.Articles).GroupBy(a => a.ID)
					.Select(g => (JsonNode)ArticleJson(g.Key, g.First().Name, g.Sum(a => a.Count))).ToArray()),
			});

		JsonNode ProcessJson(Process p) => new JsonObject
		{
			["@Event_ID"] = p.EventID.ToString(), ["@VG_Datum"] = Date(p.Date), ["@VG_Name"] = p.Name, ["@VG_Typ"] = p.Type,
			["@VG_Variante"] = p.Variant.ToString(),
			["children"] = new JsonArray(p.Articles.Select(a =>
			{
				var json = ArticleJson(a.ID, a.Name, a.Count);
				json["@UUID"] = a.UUID;
				return (JsonNode)json;
			}).ToArray()),
		};

		void Register(JsonNode body)
		{
			foreach (var a in body["articles"].AsArray())
			{
				var id = (string)a["ID"];
				registered[id] = new JsonObject
				{
					["@ID"] = id, ["@Name"] = (string)a["Name"], ["@Bestand"] = "0", ["@VKnetto"] = "0",
				};
			}
		}

		void Update(JsonNode body)
		{
			foreach (var v in body["Vorgang"].AsArray())
			{
				var eventID = int.Parse((string)v["Event_ID"]);
				var name = (string)v["VG_Name"];
				var date = DateTime.ParseExact((string)v["VG_Datum"], new[] { "dd.MM.yyyy", "d.M.yyyy" }, CultureInfo.InvariantCulture, DateTimeStyles.None);
				var process = processes.FirstOrDefault(p => p.EventID == eventID && p.Name == name);
				if (process == null)
				{
					if (events.All(e => e.ID != eventID)) throw new InvalidOperationException("Unknown event " + eventID);
					processes.Add(process = new Process { EventID = eventID, Name = name, Variant = processes.Count(p => p.EventID == eventID) + 1 });
				}
				process.Date = date;
				process.Type = (string)v["VG_Typ"] ?? process.Type ?? "AlvaVo";
				process.Articles = (v["Artikel"]?.AsArray() ?? new JsonArray()).Select(a => new Article
				{
					ID = (string)a["ID"], UUID = (string)a["UUID"], Name = (string)a["Name"], Count = int.Parse((string)a["Anzahl"]),
				}).ToList();
			}
		}

		public void Dispose() => listener.Stop();
	}
}
