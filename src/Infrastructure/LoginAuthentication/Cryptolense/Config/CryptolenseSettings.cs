using System;

namespace Infrastructure.LoginAuthentication.Cryptolense.Config
{
    /// <summary>
    /// The settings of the licence login, read from the environment: the Cryptolens Web API address, the access tokens
    /// and the fixed trial key (no token or key is set by default).
    /// </summary>
    public static class CryptolenseSettings
    {
        public static string WebApi => Read("GALMENO_CRYPTOLENS_API", "https://api.cryptolens.io/api/");

        public static string Read(string name, string fallback = "") =>
            Environment.GetEnvironmentVariable(name) is string value && value.Length > 0 ? value : fallback;
    }
}
