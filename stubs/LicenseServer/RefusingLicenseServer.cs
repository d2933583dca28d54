// Stands in for the Cryptolens licence server (its Web API): listens on 127.0.0.1 only, on a free port, and answers
// every request with a refusal in the Web API's own error form, {"result":1,"message":"..."}. It never grants a key.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace LicenseServer
{
	public sealed class RefusingLicenseServer : IDisposable
	{
		public const string Refusal = "{\"result\":1,\"message\":\"Unable to authenticate.\"}";

		readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		int requests;

		public RefusingLicenseServer()
		{
			listener.Start();
			Task.Run(Serve);
		}

		// The Web API address to give the setting GALMENO_CRYPTOLENS_API.
		public string Address => $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/api/";
		public int Requests => requests;
		public string LastRequest { get; private set; }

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
				var reader = new StreamReader(stream, Encoding.ASCII);
				var requestLine = reader.ReadLine();
				string line;
				while (!string.IsNullOrEmpty(line = reader.ReadLine())) { }
				LastRequest = requestLine;
				Interlocked.Increment(ref requests);
				var body = Encoding.UTF8.GetBytes(Refusal);
				var head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json; charset=utf-8\r\n" +
					$"Content-Length: {body.Length}\r\nConnection: close\r\n\r\n");
				stream.Write(head, 0, head.Length);
				stream.Write(body, 0, body.Length);
			}
		}

		public void Dispose() => listener.Stop();
	}
}
