/*
 * Outcome of a deregistration attempt: the result, the failure type, the key's registration state
 * and a message. In the failure-type constructors, the result is Success only when the type is
 * None. The Result-only constructor leaves the failure type at None and the registration state at
 * its default.
 */
using Infrastructure.LoginAuthentication.Cryptolense.Keys;

namespace Infrastructure.LoginAuthentication.Cryptolense.Results
{
    public class CryptolenseDeactivationResult
    {
        public readonly Result Result;
        /// <summary>
        /// The initializer makes None the failure type whenever a constructor does not set it, for
        /// example the Result-only constructor.
        /// </summary>
        public readonly DeactivationFailureType DeactivationFailureType = DeactivationFailureType.None;
        public readonly KeyRegisteredState KeyRegisteredState;
        public readonly string Message;

        public CryptolenseDeactivationResult(Result result, string message = "")
        {
            Result = result;
            Message = message;
        }

        public CryptolenseDeactivationResult(DeactivationFailureType failureType, string message = "Reason unknown.")
        {
            DeactivationFailureType = failureType;
            Result = failureType == DeactivationFailureType.None
                ? Result.Success
                : Result.Failure;
            Message = message;
        }

        public CryptolenseDeactivationResult(DeactivationFailureType failureType,
            KeyRegisteredState keyRegisteredState, string message = "Reason unknown.")
        {
            DeactivationFailureType = failureType;
            KeyRegisteredState = keyRegisteredState;
            Result = failureType == DeactivationFailureType.None
                ? Result.Success
                : Result.Failure;
            Message = message;
        }
    }
}
