/*
 * Token type for get-key requests; it adds nothing to CryptolenseToken.
 */
namespace Infrastructure.LoginAuthentication.Cryptolense.Tokens
{
    public class CryptolenseGetKeyToken : CryptolenseToken
    {
        public CryptolenseGetKeyToken(string token) : base(token)
        {
        }
    }
}
