using Infrastructure.LoginAuthentication.Cryptolense.Keys;

namespace Infrastructure.LoginAuthentication.Cryptolense.Config
{
    public static class CryptolenseKeys
    {
        /// <summary>
        /// The key used when the user gives none; empty unless set.
        /// </summary>
        public static CryptolenseSerial FixedTrialKey => new CryptolenseSerial(CryptolenseSettings.Read("GALMENO_CRYPTOLENS_TRIAL_KEY"));
    }
}
