/*
 * Works out, from the raw key information returned by the service, a key's registration state for
 * one device and its license type. GetRegistrationState applies its rules in a fixed order, and
 * the first one that applies decides the result. Before looking at devices, it checks for missing
 * information, a block, an empty machine list, a missing device and a non-positive period. It then
 * matches the device against the activated machines and checks the licensed period. GetStartPeriod
 * and IsWithinLicensedPeriod provide that time test: trial keys are measured from the device's
 * activation date, and other keys from the key's creation date.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using Infrastructure.LoginAuthentication.Cryptolense.Json;
using Infrastructure.LoginAuthentication.Cryptolense.Keys;
using Infrastructure.LoginAuthentication.Identification;
using Infrastructure.LoginAuthentication.Licensing;

namespace Infrastructure.LoginAuthentication.Cryptolense
{
    public static class KeyVerificator
    {
        /// <summary>
        /// Determines if the machine is registered
        /// </summary>
        /// <param name="cryptolenseKeyInformation">The key belonging to the specific software</param>
        public static KeyRegisteredState GetRegistrationState(CryptolenseKeyInformation cryptolenseKeyInformation,
            ActivatedDevice deviceToVerify, DateTime verificationDate)
        {
            if (cryptolenseKeyInformation == null)
            {
                return KeyRegisteredState.Unknown;
            }

            // The block is checked before any device data, so a blocked key reports Blocked for
            // every device.
            if (cryptolenseKeyInformation.Block)
            {
                return KeyRegisteredState.Blocked;
            }

            if (cryptolenseKeyInformation.ActivatedMachines == null ||
                cryptolenseKeyInformation.ActivatedMachines.Count == 0)
            {
                return KeyRegisteredState.MaximumNumberOfMachinesReached;
            }

            if (deviceToVerify == null)
            {
                return KeyRegisteredState.NotRegistered;
            }

            // A zero or negative period gives TimeUp before any device lookup, so even a device
            // not listed on the key sees TimeUp rather than NotRegistered.
            if (cryptolenseKeyInformation.Period <= 0)
            {
                return KeyRegisteredState.TimeUp;
            }

            // Each raw entry's Mid string is parsed into a DeviceId so that matching works per
            // identifier; a null or empty Mid makes that constructor throw
            // InvalidOperationException.
            var activatedDevices = cryptolenseKeyInformation.ActivatedMachines
                .Select(m => new ActivatedDevice(m.IP, m.Time, new DeviceId(m.Mid)))
                .ToList();

            var matchingDevice = activatedDevices.FirstOrDefault(m => deviceToVerify.DeviceId.Matches(m.DeviceId));
            if (matchingDevice == null)
            {
                // An unlisted device is NotRegistered while there is a free slot; for example,
                // with MaxNoOfMachines 3, two activated machines give NotRegistered and three give
                // MaximumNumberOfMachinesReached.
                if (cryptolenseKeyInformation.MaxNoOfMachines > cryptolenseKeyInformation.ActivatedMachines.Count)
                {
                    return KeyRegisteredState.NotRegistered;
                }

                return KeyRegisteredState.MaximumNumberOfMachinesReached;
            }

            var startPeriod = GetStartPeriod(cryptolenseKeyInformation, matchingDevice);

            if (IsWithinLicensedPeriod(startPeriod, cryptolenseKeyInformation, verificationDate))
            {
                return KeyRegisteredState.Registered;
            }

            return KeyRegisteredState.TimeUp;
        }

        public static DateTime GetStartPeriod(CryptolenseKeyInformation cryptolenseKeyInformation, ActivatedDevice matchingDevice)
        {
            return cryptolenseKeyInformation.IsTrialKey ? matchingDevice.ActivationDate : cryptolenseKeyInformation.Created;
        }

        public static bool IsWithinLicensedPeriod(DateTime activationDate, CryptolenseKeyInformation keyInfo, DateTime verificationDate)
        {
            // The expiry must be strictly after the verification date, while the start date counts
            // as inside the period; a verification date equal to Expires returns false, and one
            // equal to the start returns true.
            var licenseExpirationGtVerificationDate = DateTime.Compare(keyInfo.Expires, verificationDate) > 0;
            var verificationDateGeActivationDate = DateTime.Compare(verificationDate, activationDate) >= 0;

            if (licenseExpirationGtVerificationDate && verificationDateGeActivationDate)
                return true;

            return false;
        }

        /// <summary>
        /// Gets the license duration in days.
        /// </summary>
        public static TimeSpan GetLicenseDuration(CryptolenseKeyInformation keyInfo)
        {
            // Period is read as whole days, so a Period of 30 gives a 30-day span.
            return TimeSpan.FromDays(keyInfo.Period);
        }

        public static LicenseType GetLicenseType(CryptolenseKeyInformation cryptolenseKeyInformation)
        {
            // Missing key information is treated like a blocked key; otherwise the trial flag
            // alone decides between the demo and full versions.
            if (cryptolenseKeyInformation == null || cryptolenseKeyInformation.Block == true)
            {
                return LicenseType.Blocked;
            }


            return cryptolenseKeyInformation.IsTrialKey ? LicenseType.DemoVersion : LicenseType.FullVersion;
        }

        /// <summary>
        /// Calls compile away unless DEBUG_KEYVERIFICATOR is defined.
        /// </summary>
        [Conditional("DEBUG_KEYVERIFICATOR")]
        private static void Log(string msg) => UnityEngine.Debug.Log($"#{MethodBase.GetCurrentMethod()!.DeclaringType}#{msg}");
    }
}
