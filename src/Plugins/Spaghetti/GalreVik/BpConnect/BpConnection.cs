using System;
using System.Collections.Generic;
using System.Text;
using UniRx;
using UnityEngine;
using Status = Plugins.Spaghetti.GalreVik.BpConnect.BpConnectionStatus.ConnectionStatus;

namespace Plugins.Spaghetti.GalreVik.BpConnect
{
    /// <summary>
    /// The connection to a BanquetProfi server at IP:Port: HTTP requests sent with the user's credentials (basic
    /// authentication). The answer comes on a later frame; a request not answered within its time to live fails.
    /// </summary>
    public class BpConnection
    {
        public static TimeSpan DefaultTTL => TimeSpan.FromSeconds(15);
        public static TimeSpan VeryLongTTL => TimeSpan.FromMinutes(2);

        private readonly string authorization;

        public string IP { get; }
        public int Port { get; }
        public bool Connected { get; set; }

        public BpConnection(string ip, int port, string user, string password)
        {
            IP = ip;
            Port = port;
            authorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password));
        }

        /// <summary>Asks the server to accept the credentials; connected once it does.</summary>
        public void Connect(Action<BpConnectionStatus> onSuccess, Action<BpConnectionError> onError)
        {
            Send(new WWW(Url("connect"), null, Headers()), "connect", response =>
            {
                Connected = true;
                onSuccess?.Invoke(new BpConnectionStatus(Status.Fine, "Connected to " + IP + ":" + Port));
            }, onError, DefaultTTL);
        }

        public IObservable<WWW> SendGet(BpCommand command, Action<BpResponse> onSuccess, Action<BpConnectionError> onError, TimeSpan? ttl = null) =>
            Send(new WWW(Url(command.Route), null, Headers()), "GET " + command.Route, onSuccess, onError, ttl ?? DefaultTTL);

        public IObservable<WWW> SendPost(BpCommand command, string json, Action<BpResponse> onSuccess, Action<BpConnectionError> onError, TimeSpan? ttl = null)
        {
            var headers = Headers();
            headers["Content-Type"] = "application/json; charset=utf-8";
            return Send(new WWW(Url(command.Route), Encoding.UTF8.GetBytes(json ?? ""), headers), "POST " + command.Route, onSuccess, onError, ttl ?? DefaultTTL);
        }

        private string Url(string route) => "http://" + IP + ":" + Port + "/" + route;

        private Dictionary<string, string> Headers() => new Dictionary<string, string> { ["Authorization"] = authorization };

        // Each subscriber gets the request once it is done or its time is up; the callbacks run once.
        private IObservable<WWW> Send(WWW www, string what, Action<BpResponse> onSuccess, Action<BpConnectionError> onError, TimeSpan ttl)
        {
            var deadline = DateTime.UtcNow + ttl;
            var answer = Observable.EveryUpdate().Where(_ => www.isDone || DateTime.UtcNow > deadline).Take(1).Select(_ => www);
            answer.Subscribe(_ =>
            {
                var status = Failure(www);
                if (status == null)
                    onSuccess?.Invoke(new BpResponse(www, what));
                else
                    onError?.Invoke(new BpConnectionError(new Exception(what + ": " + status.Message), status));
            });
            return answer;
        }

        private BpConnectionStatus Failure(WWW www)
        {
            var error = www.error;
            if (!www.isDone || error == "Request timeout")
                return new BpConnectionStatus(Status.ERROR_2_HTTP_TIMEOUT, "No answer from " + IP + ":" + Port);
            if (string.IsNullOrEmpty(error))
                return null;
            if (error.StartsWith("HTTP/"))
                return new BpConnectionStatus(error.Contains(" 401") ? Status.ERROR_4_CREDENTIALS_INVALID
                    : error.Contains(" 407") ? Status.ERROR_8_HTTP_PROXY : Status.ERROR_6_HTTP, error);
            if (Connected)
                return new BpConnectionStatus(Status.ERROR_0_HTTP_DISCONNECT, error);
            return new BpConnectionStatus(error.Contains("host") || error.Contains("name") ? Status.ERROR_1_HTTP_FAIL : Status.ERROR_7_HTTP_CONNECTION, error);
        }
    }
}
