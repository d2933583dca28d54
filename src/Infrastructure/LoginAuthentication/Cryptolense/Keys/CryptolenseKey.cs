/*
 * Decides which license applies to one device, given a key's information. The constructor rejects
 * null inputs and then runs a fixed sequence. It stores the key, wraps its serial and converts
 * each activated machine into an ActivatedDevice. It then looks up this device's registration
 * state and maps that state to a LicenseType. The order matters because the lookup reads Info and
 * ActivatedDevices, and Verify reads Info and RegistrationState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Infrastructure.LoginAuthentication.Cryptolense.Json;
using Infrastructure.LoginAuthentication.Identification;
using Infrastructure.LoginAuthentication.Licensing;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Infrastructure.LoginAuthentication.Cryptolense.Keys
{
  public class CryptolenseKey
  {
    public CryptolenseKeyInformation Info;
    public List<ActivatedDevice> ActivatedDevices = new List<ActivatedDevice>();
    public CryptolenseSerial SerialNumber;
    public LicenseType License;
    public KeyRegisteredState RegistrationState;

    public CryptolenseKey(CryptolenseKeyInformation cryptolenseKeyInformation, DeviceId deviceId)
    {
      if (cryptolenseKeyInformation == null)
      {
        throw new ArgumentNullException(nameof(cryptolenseKeyInformation));
      }

      if (deviceId == null)
      {
        throw new ArgumentNullException(nameof(deviceId));
      }

      CheckLicense(cryptolenseKeyInformation, deviceId);
    }

    private void CheckLicense(CryptolenseKeyInformation keyInformation, DeviceId deviceId)
    {
      Info = keyInformation ?? throw new InvalidOperationException("The license key must not be null");
      SerialNumber = new CryptolenseSerial(keyInformation.Key);
      // Must run before the registration lookup on the next line, which searches this list.
      ActivatedDevices = ExtractActivatedDevices(keyInformation);
      RegistrationState = ExtractRegistrationState(deviceId);

      Verify();
    }

    private void Verify()
    {
      // A blocked state overrides everything, including a non-trial key.
      if (RegistrationState == KeyRegisteredState.Blocked)
      {
        License = LicenseType.Blocked;
        return;
      }

      // A non-trial key registered to this device is the only case that gets the full version. A
      // trial key, or any other registration state, falls through to the demo version.
      if (!Info.IsTrialKey && RegistrationState == KeyRegisteredState.Registered)
      {
        License = LicenseType.FullVersion;
        return;
      }

      License = LicenseType.DemoVersion;
    }

    private KeyRegisteredState ExtractRegistrationState(DeviceId deviceId)
    {
      if (deviceId == null)
      {
        Debug.LogError("Missing DeviceId - KeyRegisteredState.Unknown");
        return KeyRegisteredState.Unknown;
      }

      return IsDeviceRegistered(deviceId);
    }

    private static List<ActivatedDevice> ExtractActivatedDevices(CryptolenseKeyInformation keyInformation)
    {
      // A null key information or a null machine list yields an empty list rather than null, so
      // the search in IsDeviceRegistered never runs on null.
      return keyInformation?.ActivatedMachines?.Select(m => new ActivatedDevice(m.IP, m.Time, new DeviceId(m.Mid)))
        .ToList() ?? new List<ActivatedDevice>();
    }

    public KeyRegisteredState IsDeviceRegistered(DeviceId deviceId)
    {
      // This is null when no activated device matches, and the first match wins if several do.
      // Both outcomes are passed on to KeyVerificator together with the current local time.
      ActivatedDevice matchingDevice =
        ActivatedDevices.FirstOrDefault(m => deviceId.Matches(m.DeviceId));
        
      return KeyVerificator.GetRegistrationState(Info, matchingDevice, DateTime.Now);
    }

    public override string ToString()
    {
      return SerialNumber.ToString();
    }
    
    /// <summary>
    /// The method and every call to it are compiled away unless DEBUG_CRYPTOLENSEKEY is defined.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG_CRYPTOLENSEKEY")]
    private static void Log(string msg)
    {
      Debug.Log("#" + (MethodInfo.GetCurrentMethod().DeclaringType) + "#" + msg);
    }

  }
}
