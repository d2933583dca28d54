/*
 * Handles license-key login: a button click stores a serial and raises a flag, Update picks it up
 * on the next frame and starts one asynchronous attempt, and a registered success marks the
 * injected license as full version. Failures and exceptions show the first child object, which
 * Start hides.
 */
using System;
using Infrastructure.LoginAuthentication.Cryptolense;
using Infrastructure.LoginAuthentication.Cryptolense.Keys;
using Infrastructure.LoginAuthentication.Cryptolense.Results;
using Infrastructure.LoginAuthentication.Licensing;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class Login : MonoBehaviour
{
    private CryptolenseAuthenticationSystem cryptolense;
    private License license;

    private bool hasLoggedIn;
    /// <summary>
    /// Set by the button listener and cleared in Update once an attempt starts.
    /// </summary>
    private bool tryLogin;
    private CryptolenseSerial key;
    [SerializeField] private InputField keyField;
    [SerializeField] private Button loginButton;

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
        loginButton.onClick.AddListener(() => { key = new CryptolenseSerial(keyField.text); tryLogin = true; });
    }

    private void Update()
    {
        if (tryLogin && key != null)
        {
            TryLogin();
            // TryLogin is not awaited, so the flag is cleared as soon as the attempt starts, and
            // each further click triggers a new attempt.
            tryLogin = false;
        }
    }

    private async void TryLogin()
    {
        try
        {
            LoginResult res = await cryptolense.TryLogin(key);
            if (res.Result == Result.Success && res.RegisteredState == KeyRegisteredState.Registered)
            {
                Debug.Log("Login successful and registered.");

                switch (res.LicenseType)
                {
                    case LicenseType.FullVersion:
                        Debug.Log("Login with full version");
                        license.SetFullVersion();
                        break;
                    // Demo keys are logged as blocked and do not unlock the full version.
                    case LicenseType.DemoVersion:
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

                // Reveals the first child, hidden in Start, to mark the failed attempt.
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
