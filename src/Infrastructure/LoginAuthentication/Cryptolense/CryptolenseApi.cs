/*
 * Fetches a license key for a serial from the licensing service and uses it to register or
 * deregister this machine, with every request built by one command factory and sent with Send. The
 * constructor creates that factory once, from three tokens, a product id and the device id.
 * RegisterMachine and DeregisterMachine both call GetKey first and check the returned key: whether
 * it was found, whether it is blocked, and this device's registration state. If a check fails,
 * they return a local result and send no second request. A null or empty serial means the fixed
 * trial key when fetching and registering, but it is rejected when deregistering.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Diagnostics;
using Infrastructure.LoginAuthentication.Cryptolense.Commands;
using Infrastructure.LoginAuthentication.Cryptolense.Config;
using Infrastructure.LoginAuthentication.Cryptolense.Keys;
using Infrastructure.LoginAuthentication.Cryptolense.Results;
using Infrastructure.LoginAuthentication.Cryptolense.Tokens;
using UnityEngine;
using System.Reflection;
using Infrastructure.LoginAuthentication.Identification;
using Infrastructure.LoginAuthentication.Licensing;
using System.Linq;

namespace Infrastructure.LoginAuthentication.Cryptolense
{
    public class CryptolenseApi
    {
        /// <summary>
        /// Identity of the running machine; it is handed to the command factory and compared
        /// against each key's activated devices.
        /// </summary>
        private readonly DeviceId deviceId;
        private readonly CryptolenseCommandFactory commandFactory;

        public CryptolenseApi(DeviceId deviceId)
        {
            this.deviceId = deviceId;
            // The bag holds one token for each request kind this class sends: get, activate and
            // deactivate.
            var tokens = new CryptolenseTokenBag(new CryptolenseToken[]
            {
                CryptolenseTokens.Get, CryptolenseTokens.Activate, CryptolenseTokens.Deactivate
            });
            commandFactory = new CryptolenseCommandFactory(tokens, new CryptolenseProductId(0), deviceId);
        }

        /// <summary>
        /// Fetches the key from the web based on serial number
        /// </summary>
        /// <param name="serial">Serial key.</param>
        /// <returns>Discriptor of the fetched key</returns>
        public UniTask<CryptolenseGetKeyResult> GetKey(CryptolenseSerial serial)
        {
            // A null or empty serial is replaced by the fixed trial key, so RegisterMachine(null)
            // still fetches a real key.
            return (serial == null || serial.IsEmpty())
                ? commandFactory.GetKey(CryptolenseKeys.FixedTrialKey).Send() //if no serial is provided we get a trial key
                : commandFactory.GetKey(serial).Send();
        }

        public async UniTask<CryptolenseActivationResult> RegisterMachine(CryptolenseSerial serial)
        {
            // Computed once so that the same key is used both for the fetch and for the later
            // activation request.
            var requestTrialKey = serial == null || serial.IsEmpty();

            var getKeyResult = requestTrialKey ? await GetKey(CryptolenseKeys.FixedTrialKey) : await GetKey(serial);
            // Any non-success result or a missing key becomes KeyNotFound; the failure type and
            // message from the fetch are not passed on.
            if (getKeyResult.Result != Result.Success || getKeyResult.Key == null)
            {
                return new CryptolenseActivationResult(ActivationFailureType.KeyNotFound, "Key was not found.");
            }

            if (getKeyResult.Key.RegistrationState == KeyRegisteredState.Blocked)
            {
                return new CryptolenseActivationResult(ActivationFailureType.BlockedKey, getKeyResult.Key,
                    "Key was blocked.");
            }

            // An already registered device returns Success with the key and sends no activation
            // request, so calling this again on a registered machine only costs the fetch.
            if (getKeyResult.Key.IsDeviceRegistered(deviceId) == KeyRegisteredState.Registered)
            {
                return new CryptolenseActivationResult(Result.Success, getKeyResult.Key,
                    "Machine is already registered.");
            }

            // Reached only for a key that was found, is not blocked and is not registered to this
            // device; the service's activation result is returned unchanged.
            var activationResult = await commandFactory
                .RegisterMachine(requestTrialKey ? CryptolenseKeys.FixedTrialKey : serial).Send();

            return activationResult;
        }

        public async UniTask<CryptolenseDeactivationResult> DeregisterMachine(CryptolenseSerial serial)
        {
            // Unlike RegisterMachine, an empty serial does not fall back to the trial key; it
            // fails with InvalidSerialNumber before any request is sent.
            if (serial == null || serial.IsEmpty())
            {
                return new CryptolenseDeactivationResult(
                    DeactivationFailureType.InvalidSerialNumber,
                    "Key is empty or invalid"
                );
            }

            CryptolenseGetKeyResult getKeyResult = await GetKey(serial);
            if (getKeyResult.Result != Result.Success || getKeyResult.Key == null)
            {
                return new CryptolenseDeactivationResult(
                    DeactivationFailureType.KeyNotFound,
                    KeyRegisteredState.NotRegistered,
                    "Key was not found."
                );
            }

            if (getKeyResult.Key.RegistrationState == KeyRegisteredState.Blocked)
            {
                return new CryptolenseDeactivationResult(
                    DeactivationFailureType.BlockedKey,
                    KeyRegisteredState.Blocked,
                    "Key was blocked."
                );
            }

            // Finds the key's device entry that shares at least one identifier with this machine;
            // that entry's stored MachineId, not the local one, is what gets sent for
            // deregistration.
            var matchingDevice =
                getKeyResult.Key.ActivatedDevices.FirstOrDefault(d => d.DeviceId.Matches(deviceId));
            if (matchingDevice == null)
            {
                return new CryptolenseDeactivationResult(
                    DeactivationFailureType.KeyNotRegistered,
                    KeyRegisteredState.NotRegistered,
                    "This machine is not registered."
                );
            }

            // A matching entry is not enough: the key's overall state for this device must be
            // Registered, so a TimeUp state fails here and is reported in the result.
            KeyRegisteredState keyRegister = getKeyResult.Key.IsDeviceRegistered(deviceId);
            if (keyRegister != KeyRegisteredState.Registered)
            {
                return new CryptolenseDeactivationResult(
                    DeactivationFailureType.RegistrationStateDoesNotAllowDeregistration,
                    keyRegister,
                    $"This machine is in registered but it's state does not allow deregistration:{keyRegister}"
                );
            }

            // Demo keys are refused only after all the registration checks have passed, so a
            // blocked or unregistered trial key reports those reasons instead.
            if (getKeyResult.Key.License == LicenseType.DemoVersion)
                return new CryptolenseDeactivationResult(
                    DeactivationFailureType.TrialKeysCannotBeDeregistered,
                    KeyRegisteredState.NotRegistered,
                    "Trial Keys cannot be deregistered.");

            return await commandFactory
                .DeregisterMachine(serial, matchingDevice.DeviceId.MachineId)
                .Send();
        }

        /// <summary>
        /// Calls compile away unless DEBUG_CRYPTOLENSEAPI is defined.
        /// </summary>
        [Conditional("DEBUG_CRYPTOLENSEAPI")]
        private static void Log(string msg) => UnityEngine.Debug.Log(
            $"#{MethodBase.GetCurrentMethod()!.DeclaringType}#{msg}");
    }
}
