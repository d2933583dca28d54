using Infrastructure.LoginAuthentication.Cryptolense.Tokens;

namespace Infrastructure.LoginAuthentication.Cryptolense.Config
{
    public static class CryptolenseTokens
    {
        public static CryptolenseToken Get => new CryptolenseGetKeyToken(CryptolenseSettings.Read("GALMENO_CRYPTOLENS_GETKEY_TOKEN"));
        public static CryptolenseToken Activate => new CryptolenseActivateKeyToken(CryptolenseSettings.Read("GALMENO_CRYPTOLENS_ACTIVATE_TOKEN"));
        public static CryptolenseToken Deactivate => new CryptolenseDeactivateKeyToken(CryptolenseSettings.Read("GALMENO_CRYPTOLENS_DEACTIVATE_TOKEN"));
    }
}
