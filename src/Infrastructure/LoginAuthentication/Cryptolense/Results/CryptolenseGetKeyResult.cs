/*
 * Outcome of fetching a key: the result, the failure type, the key if any, and a message. Both
 * failure-type constructors always set Failure, even for a type of None, unlike the activation and
 * deactivation results. The Result-based constructors leave the failure type at its default.
 */
using Infrastructure.LoginAuthentication.Cryptolense.Keys;

namespace Infrastructure.LoginAuthentication.Cryptolense.Results
{
    public class CryptolenseGetKeyResult
    {
        public readonly Result Result;
        public readonly GetKeyFailureType GetKeyFailureType;
        public readonly CryptolenseKey Key;
        public readonly string Message;

        public CryptolenseGetKeyResult(Result result, string message = "Reason unknown")
        {
            Result = result;
            Message = message;
        }

        public CryptolenseGetKeyResult(Result result, CryptolenseKey key, string message = "")
        {
            Result = result;
            Key = key;
            Message = message;
        }

        public CryptolenseGetKeyResult(GetKeyFailureType failureType, CryptolenseKey key = null,
            string message = "Reason unknown.")
        {
            Result = Result.Failure;
            GetKeyFailureType = failureType;
            Key = key;
            Message = message;
        }

        public CryptolenseGetKeyResult(GetKeyFailureType failureType, string message = "Reason unknown.")
        {
            Result = Result.Failure;
            GetKeyFailureType = failureType;
            Message = message;
        }
    }
}
