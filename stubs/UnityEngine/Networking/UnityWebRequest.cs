// Stand-in for UnityEngine.Networking.UnityWebRequest and UnityEngine.WWW: real HTTP requests through
// System.Net.Http.HttpClient. The request runs in the background; its results are set and its operation completed
// on the main thread (through EngineLoop.Post), so callers see them on a later frame, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine.Networking
{
	public class DownloadHandler : IDisposable
	{
		internal byte[] bytes;

		public byte[] data => bytes;
		public string text => bytes == null ? null : Encoding.UTF8.GetString(bytes);
		public bool isDone { get; internal set; }
		public string error { get; internal set; }
		public virtual void Dispose() { }
	}

	public sealed class DownloadHandlerBuffer : DownloadHandler
	{
	}

	public class UploadHandler : IDisposable
	{
		internal byte[] payload;

		public byte[] data => payload;
		public string contentType { get; set; }
		public virtual void Dispose() { }
	}

	public sealed class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data) => payload = data;
	}

	public class CertificateHandler : IDisposable
	{
		public virtual void Dispose() { }
	}

	public sealed class UnityWebRequestAsyncOperation : AsyncOperation
	{
		public UnityWebRequest webRequest { get; internal set; }
	}

	public class UnityWebRequest : IDisposable
	{
		public const string kHttpVerbGET = "GET";
		public const string kHttpVerbPOST = "POST";
		public const string kHttpVerbDELETE = "DELETE";

		public enum Result { InProgress = 0, Success = 1, ConnectionError = 2, ProtocolError = 3, DataProcessingError = 4 }

		static readonly HttpClient client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

		readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		Dictionary<string, string> responseHeaders;
		CancellationTokenSource cancel;
		UnityWebRequestAsyncOperation operation;

		public UnityWebRequest() { }
		public UnityWebRequest(string url) => this.url = url;
		public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

		public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
		{
			this.url = url;
			this.method = method;
			this.downloadHandler = downloadHandler;
			this.uploadHandler = uploadHandler;
		}

		public string url { get; set; }
		public string method { get; set; } = kHttpVerbGET;
		public DownloadHandler downloadHandler { get; set; }
		public UploadHandler uploadHandler { get; set; }
		public CertificateHandler certificateHandler { get; set; }
		public int timeout { get; set; }
		public bool disposeDownloadHandlerOnDispose { get; set; } = true;
		public bool disposeUploadHandlerOnDispose { get; set; } = true;
		public bool disposeCertificateHandlerOnDispose { get; set; } = true;

		public long responseCode { get; private set; }
		public string error { get; private set; }
		public bool isDone { get; private set; }
		public Result result { get; private set; } = Result.InProgress;
		public bool isNetworkError => result == Result.ConnectionError;
		public bool isHttpError => result == Result.ProtocolError;

		public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
		public static UnityWebRequest Get(Uri uri) => Get(uri.ToString());
		public static UnityWebRequest Delete(string uri) => new UnityWebRequest(uri, kHttpVerbDELETE);

		// A form post of the string (application/x-www-form-urlencoded), as Unity's Post(url, string) sends it.
		public static UnityWebRequest Post(string uri, string postData) =>
			new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData ?? "")) { contentType = "application/x-www-form-urlencoded" });

		public static UnityWebRequest Post(string uri, string postData, string contentType) =>
			new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData ?? "")) { contentType = contentType });

		public static UnityWebRequest Post(string uri, WWWForm formData) =>
			new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(formData.data) { contentType = "application/x-www-form-urlencoded" });

		public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? "");

		public void SetRequestHeader(string name, string value)
		{
			if (string.IsNullOrEmpty(name))
				throw new ArgumentException("Cannot set a Request Header with a null or empty name");
			requestHeaders[name] = value;
		}

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			if (operation != null)
				throw new InvalidOperationException("UnityWebRequest has already been sent; its field cannot be altered");
			operation = new UnityWebRequestAsyncOperation { webRequest = this };
			cancel = new CancellationTokenSource();
			if (timeout > 0)
				cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
			var message = BuildMessage();
			var token = cancel.Token;
			Task.Run(async () =>
			{
				long code = 0;
				byte[] body = null;
				string failure = null;
				Dictionary<string, string> headers = null;
				try
				{
					using (var response = await client.SendAsync(message, token).ConfigureAwait(false))
					{
						code = (long)response.StatusCode;
						body = await response.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
						headers = response.Headers.Concat(response.Content.Headers)
							.GroupBy(h => h.Key, StringComparer.OrdinalIgnoreCase)
							.ToDictionary(g => g.Key, g => string.Join(", ", g.SelectMany(h => h.Value)), StringComparer.OrdinalIgnoreCase);
						if (code >= 400)
							failure = $"HTTP/1.1 {code} {response.ReasonPhrase}";
					}
				}
				catch (OperationCanceledException)
				{
					failure = timeout > 0 ? "Request timeout" : "Request aborted";
				}
				catch (Exception e)
				{
					failure = e.InnerException?.Message ?? e.Message;
				}
				finally
				{
					message.Dispose();
				}
				EngineLoop.Post(() => Finish(code, body, headers, failure));
			});
			return operation;
		}

		HttpRequestMessage BuildMessage()
		{
			var message = new HttpRequestMessage(new HttpMethod(method ?? kHttpVerbGET), url);
			string contentType = null;
			foreach (var h in requestHeaders)
			{
				if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
				{
					contentType = h.Value;
					continue;
				}
				message.Headers.TryAddWithoutValidation(h.Key, h.Value);
			}
			if (uploadHandler?.data != null)
			{
				message.Content = new ByteArrayContent(uploadHandler.data);
				var type = contentType ?? uploadHandler.contentType;
				if (!string.IsNullOrEmpty(type))
					message.Content.Headers.TryAddWithoutValidation("Content-Type", type);
			}
			return message;
		}

		void Finish(long code, byte[] body, Dictionary<string, string> headers, string failure)
		{
			responseCode = code;
			responseHeaders = headers;
			if (downloadHandler != null)
			{
				downloadHandler.bytes = body ?? new byte[0];
				downloadHandler.isDone = true;
			}
			error = failure;
			result = failure == null ? Result.Success : code >= 400 ? Result.ProtocolError : Result.ConnectionError;
			isDone = true;
			operation.Complete();
		}

		public void Dispose()
		{
			if (disposeDownloadHandlerOnDispose)
				downloadHandler?.Dispose();
			if (disposeUploadHandlerOnDispose)
				uploadHandler?.Dispose();
			if (disposeCertificateHandlerOnDispose)
				certificateHandler?.Dispose();
		}
	}
}

namespace UnityEngine
{
	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value))));

		public Dictionary<string, string> headers => new Dictionary<string, string> { ["Content-Type"] = "application/x-www-form-urlencoded" };
	}

	// The old WWW class: starts its request when made; a coroutine may yield it until it is done.
	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly UnityWebRequest request;

		public WWW(string url) : this(url, (byte[])null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			request = postData == null
				? UnityWebRequest.Get(url)
				: new UnityWebRequest(url, UnityWebRequest.kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(postData) { contentType = "application/x-www-form-urlencoded" });
			if (headers != null)
				foreach (var h in headers)
					request.SetRequestHeader(h.Key, h.Value);
			request.SendWebRequest();
		}

		public string url { get; }
		public bool isDone => request.isDone;
		public float progress => isDone ? 1f : 0f;
		public string error => request.isDone ? request.error : null;
		public byte[] bytes => request.downloadHandler?.data ?? new byte[0];
		public string text => request.downloadHandler?.text ?? "";
		public override bool keepWaiting => !request.isDone;

		public Texture2D texture
		{
			get
			{
				var t = new Texture2D(2, 2);
				t.LoadImage(bytes);
				return t;
			}
		}

		public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? "");

		public void Dispose() => request.Dispose();
	}
}
