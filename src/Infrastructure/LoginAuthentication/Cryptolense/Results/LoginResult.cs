/*
 * Condenses an activation result, or a fetched key plus a device, into a result, license type,
 * registration state and message for the login caller. Both paths set LicenseType to Blocked last
 * whenever the key's registration state is Blocked, overriding what was derived before.
 */
using Infrastructure.LoginAuthentication.Cryptolense.Keys;
using Infrastructure.LoginAuthentication.Identification;
using Infrastructure.LoginAuthentication.Licensing;

namespace Infrastructure.LoginAuthentication.Cryptolense.Results
{
    public class LoginResult
    {
        public Result Result;
        public string Message;
        public LicenseType LicenseType;
        public KeyRegisteredState RegisteredState;
        
        public LoginResult(CryptolenseActivationResult activationResult)
        {
            Result = activationResult.Result;
            // With no key, both the license and the registration state fall back to their enum's
            // zero value.
            LicenseType = activationResult.Key?.License ?? 0;
            RegisteredState = activationResult.Key?.RegistrationState ?? 0;
            Message = activationResult.Message;
            if (activationResult.Key != null && activationResult.Key.RegistrationState == KeyRegisteredState.Blocked)
            {
                LicenseType = LicenseType.Blocked;
            }
        }

        public LoginResult(CryptolenseKey key, DeviceId deviceId)
        {
            InitializeFromCryptolenseKey(key, deviceId);
        }
        
        private void InitializeFromCryptolenseKey(CryptolenseKey key, DeviceId deviceId)
        {
            if (key == null)
            {
                Result = Result.Error;
                LicenseType = LicenseType.Blocked;
                Message = "Invalid key: null";
                return;
            }

            var keyRegistered = key.IsDeviceRegistered(deviceId);
            // Only Registered counts as success; any other state, such as TimeUp, gives Failure
            // with DemoVersion, and the message "(Unsuccessful) login, license: (DemoVersion)".
            Result = keyRegistered == KeyRegisteredState.Registered ? Result.Success : Result.Failure;
            LicenseType = keyRegistered == KeyRegisteredState.Registered && Result == Result.Success ? key.License : LicenseType.DemoVersion;
            Message = "(" + (Result == Result.Success ? "Successful" : "Unsuccessful") + ") login, license: (" + LicenseType.ToString() + ")";
            
            // Applied after the message is built, so for a blocked key the message can name
            // DemoVersion or the key's license while LicenseType is Blocked.
            if (key.RegistrationState == KeyRegisteredState.Blocked)
            {
                LicenseType = LicenseType.Blocked;
            }
        }
    }
}
