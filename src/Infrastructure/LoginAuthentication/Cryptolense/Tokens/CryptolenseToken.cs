/*
 * Wraps a request token string and returns it unchanged from ToString, so it can be placed
 * straight into text.
 */
namespace Infrastructure.LoginAuthentication.Cryptolense.Tokens
{

    public class CryptolenseToken
    {
        private readonly string token;

        public CryptolenseToken(string token)
        {
            this.token = token;
        }

        public override string ToString()
        {
            return token;
        }
    }
}
