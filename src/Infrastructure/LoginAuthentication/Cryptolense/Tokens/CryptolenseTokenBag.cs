/*
 * Holds the tokens passed to the command factory; the sequence reference is stored as given, not
 * copied.
 */
using System.Collections.Generic;

namespace Infrastructure.LoginAuthentication.Cryptolense.Tokens
{
    public class CryptolenseTokenBag
    {
        public readonly IEnumerable<CryptolenseToken> Tokens;

        public CryptolenseTokenBag(IEnumerable<CryptolenseToken> tokens)
        {
            Tokens = tokens;
        }
    }

}
