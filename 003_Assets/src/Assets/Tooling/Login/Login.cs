using System;
using Infrastructure.LoginAuthentication.Cryptolense;
using Infrastructure.LoginAuthentication.Cryptolense.Keys;
using Infrastructure.LoginAuthentication.Cryptolense.Results;
using Infrastructure.LoginAuthentication.Licensing;
using JetBrains.Annotations;
using UnityEngine;
using Zenject;

public class Login : MonoBehaviour
{
    private CryptolenseAuthenticationSystem cryptolense;
    private License license;

    private bool hasLoggedIn;
    private bool tryLogin;
    private CryptolenseSerial key;

    [Inject]
    [UsedImplicitly]
    private void Inject(License lic, CryptolenseAuthenticationSystem cas)
    {
        license = lic;
        cryptolense = cas;
    }

    private void Start()
    {
        transform.GetChild(0).gameObject.SetActive(false);
    }

    private void Update()
    {
        if (tryLogin && key != null)
        {
            TryLogin();
            tryLogin = false;
        }
    }

    private async void TryLogin()
    {
        try
        {
            LoginResult res = await cryptolense.TryLogin(key);
            if (res.Result == Result.Success && res.RegisteredState == KeyRegisteredState.SuccessRegistered)
            {
                Debug.Log("Login successful and registered.");

                switch (res.LicenseType)
                {
                    case LicenseType.Full:
                        Debug.Log("Login with full version");
                        license.SetFullVersion();
                        break;
                    case LicenseType.Demo:
                        Debug.Log("Schlüssel blockiert!\r\nBitte kontaktieren Sie support@vendor.example");
                        break;
                    default:
                        Debug.Log("Unbekannter Lizenztyp!\r\nBitte kontaktieren Sie support@vendor.example");
                        break;
                }
            }
            else
            {
                Debug.LogError("Failed to login:" + res.Message);

                transform.GetChild(0).gameObject.SetActive(true);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Failed to login for unexpected reason:" + e.Message);

            transform.GetChild(0).gameObject.SetActive(true);
        }
    }
}
