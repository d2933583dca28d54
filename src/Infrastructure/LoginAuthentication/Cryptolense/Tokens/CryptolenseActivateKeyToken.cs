/*
 * Token type for activation requests; it adds nothing to CryptolenseToken.
 */
namespace Infrastructure.LoginAuthentication.Cryptolense.Tokens
{
    public class CryptolenseActivateKeyToken : CryptolenseToken
    {
        public CryptolenseActivateKeyToken(string token) : base(token)
        {
        }
    }
}
