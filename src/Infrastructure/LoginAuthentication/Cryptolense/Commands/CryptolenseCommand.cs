using System;
using Cysharp.Threading.Tasks;
using Infrastructure.LoginAuthentication.Cryptolense.Results;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.Networking;

namespace Infrastructure.LoginAuthentication.Cryptolense.Commands
{
    /// <summary>
    /// One request to the Cryptolens Web API; its JSON answer ({"result":0|1,"message":...,"licenseKey":{...}}) is read into a result.
    /// </summary>
    public class CryptolenseCommand<TResult>
    {
        private readonly string url;
        private readonly TResult answer;
        private readonly Func<JObject, TResult> read;
        private readonly Func<Result, string, TResult> fail;

        /// <summary>
        /// A command answered without a request.
        /// </summary>
        public CryptolenseCommand(TResult answer)
        {
            this.answer = answer;
        }

        public CryptolenseCommand(string url, Func<JObject, TResult> read, Func<Result, string, TResult> fail)
        {
            this.url = url;
            this.read = read;
            this.fail = fail;
        }

        public async UniTask<TResult> Send()
        {
            if (url == null)
            {
                return answer;
            }

            using (var request = UnityWebRequest.Get(url))
            {
                await request.SendWebRequest();
                if (request.result == UnityWebRequest.Result.ConnectionError)
                {
                    return fail(Result.Error, request.error);
                }

                try
                {
                    return read(JObject.Parse(request.downloadHandler.text));
                }
                catch (Exception e) when (e is JsonException || e is ArgumentException || e is InvalidCastException)
                {
                    return fail(Result.ParsingError, e.Message);
                }
            }
        }
    }
}
