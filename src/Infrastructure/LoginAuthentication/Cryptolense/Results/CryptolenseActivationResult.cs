/*
 * Outcome of an activation attempt: the result, the failure type, the key when one was fetched,
 * and a message. The constructors that take a Result leave the failure type at its default. The
 * failure-type constructor with a key always sets Failure. The one without a key sets Success only
 * for ActivationFailureType.None.
 */
using Infrastructure.LoginAuthentication.Cryptolense.Keys;

namespace Infrastructure.LoginAuthentication.Cryptolense.Results
{
    public class CryptolenseActivationResult
    {
        public readonly Result Result;
        public readonly ActivationFailureType ActivationFailureType;
        public readonly CryptolenseKey Key;
        public readonly string Message;
                
        public CryptolenseActivationResult(Result result, string message = "Reason unknown.")
        {
            Result = result;
            Message = message;
        }

        public CryptolenseActivationResult(Result result, CryptolenseKey key, string message = "Reason unknown")
        {
            Result = result;
            Key = key;
            Message = message;
        }

        public CryptolenseActivationResult(ActivationFailureType failureType, CryptolenseKey key,
            string message = "Reason unknown.")
        {
            Result = Result.Failure;
            ActivationFailureType = failureType;
            Key = key;
            Message = message;
        }

        public CryptolenseActivationResult(ActivationFailureType failureType, string message = "Reason unknown.")
        {
            Result = failureType == ActivationFailureType.None ? Result.Success : Result.Failure;
            ActivationFailureType = failureType;
            Message = message;
        }
    }
}
