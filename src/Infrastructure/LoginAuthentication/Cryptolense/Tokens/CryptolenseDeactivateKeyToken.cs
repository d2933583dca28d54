/*
 * Token type for deactivation requests; it adds nothing to CryptolenseToken.
 */
namespace Infrastructure.LoginAuthentication.Cryptolense.Tokens
{
    public class CryptolenseDeactivateKeyToken : CryptolenseToken
    {
        public CryptolenseDeactivateKeyToken(string token) : base(token)
        {
        }
    }
}
