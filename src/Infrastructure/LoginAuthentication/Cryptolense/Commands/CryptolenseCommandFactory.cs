using System.Linq;
using Infrastructure.LoginAuthentication.Cryptolense.Config;
using Infrastructure.LoginAuthentication.Cryptolense.Json;
using Infrastructure.LoginAuthentication.Cryptolense.Keys;
using Infrastructure.LoginAuthentication.Cryptolense.Results;
using Infrastructure.LoginAuthentication.Cryptolense.Tokens;
using Infrastructure.LoginAuthentication.Identification;
using Newtonsoft.Json.Linq;
using UnityEngine.Networking;

namespace Infrastructure.LoginAuthentication.Cryptolense.Commands
{
    /// <summary>
    /// Makes the commands of the Cryptolens Web API (key/GetKey, key/Activate, key/Deactivate) at the address of CryptolenseSettings.WebApi.
    /// </summary>
    public class CryptolenseCommandFactory
    {
        private const string EmptyKey = "Key is empty or invalid";
        private readonly CryptolenseTokenBag tokens;
        private readonly CryptolenseProductId productId;
        private readonly DeviceId deviceId;

        public CryptolenseCommandFactory(CryptolenseTokenBag tokens, CryptolenseProductId productId, DeviceId deviceId)
        {
            this.tokens = tokens;
            this.productId = productId;
            this.deviceId = deviceId;
        }

        public CryptolenseCommand<CryptolenseGetKeyResult> GetKey(CryptolenseSerial serial)
        {
            if (serial == null || serial.IsEmpty())
                return new CryptolenseCommand<CryptolenseGetKeyResult>(new CryptolenseGetKeyResult(GetKeyFailureType.InvalidKey, EmptyKey));
            return new CryptolenseCommand<CryptolenseGetKeyResult>(Url<CryptolenseGetKeyToken>("key/GetKey", serial),
                json => Refused(json) ? new CryptolenseGetKeyResult(GetKeyFailureType.KeyNotFound, Message(json))
                    : new CryptolenseGetKeyResult(Result.Success, Key(json), Message(json)),
                (result, message) => new CryptolenseGetKeyResult(result, message));
        }

        public CryptolenseCommand<CryptolenseActivationResult> RegisterMachine(CryptolenseSerial serial)
        {
            if (serial == null || serial.IsEmpty())
                return new CryptolenseCommand<CryptolenseActivationResult>(new CryptolenseActivationResult(ActivationFailureType.InvalidKey, EmptyKey));
            return new CryptolenseCommand<CryptolenseActivationResult>(
                Url<CryptolenseActivateKeyToken>("key/Activate", serial, deviceId.MachineId),
                json => Refused(json) ? new CryptolenseActivationResult(ActivationFailureType.Unknown, Message(json))
                    : new CryptolenseActivationResult(Result.Success, Key(json), Message(json)),
                (result, message) => new CryptolenseActivationResult(result, message));
        }

        public CryptolenseCommand<CryptolenseDeactivationResult> DeregisterMachine(CryptolenseSerial serial, string machineId)
        {
            if (serial == null || serial.IsEmpty())
                return new CryptolenseCommand<CryptolenseDeactivationResult>(new CryptolenseDeactivationResult(DeactivationFailureType.InvalidSerialNumber, EmptyKey));
            return new CryptolenseCommand<CryptolenseDeactivationResult>(
                Url<CryptolenseDeactivateKeyToken>("key/Deactivate", serial, machineId),
                json => Refused(json) ? new CryptolenseDeactivationResult(DeactivationFailureType.Unknown, Message(json))
                    : new CryptolenseDeactivationResult(Result.Success, Message(json)),
                (result, message) => new CryptolenseDeactivationResult(result, message));
        }

        private string Url<TToken>(string method, CryptolenseSerial serial, string machineCode = null) where TToken : CryptolenseToken
        {
            var url = CryptolenseSettings.WebApi.TrimEnd('/') + "/" + method
                      + "?token=" + UnityWebRequest.EscapeURL(tokens.Tokens.OfType<TToken>().FirstOrDefault()?.ToString())
                      + "&ProductId=" + productId + "&Key=" + UnityWebRequest.EscapeURL(serial.Serial);
            return machineCode == null ? url : url + "&MachineCode=" + UnityWebRequest.EscapeURL(machineCode);
        }

        private static bool Refused(JObject json) => (int?)json["result"] != 0;

        private static string Message(JObject json) => (string)json["message"] ?? "";

        private CryptolenseKey Key(JObject json) => new CryptolenseKey(json["licenseKey"]?.ToObject<CryptolenseKeyInformation>(), deviceId);
    }
}
