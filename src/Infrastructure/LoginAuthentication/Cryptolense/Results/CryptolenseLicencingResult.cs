namespace Infrastructure.LoginAuthentication.Cryptolense.Results
{
    /// <summary>
    /// Success is the first member, so a default or unset Result reads as Success.
    /// </summary>
    public enum Result
    {
        Success,
        Failure,
        Error,
        Unknown,
        ParsingError
    }

    /// <summary>
    /// Here the default is Unknown, and None has to be set explicitly to mean no failure.
    /// </summary>
    public enum DeactivationFailureType
    {
        Unknown,
        None,
        KeyNotFound,
        InvalidSerialNumber,
        BlockedKey,
        KeyNotRegistered,
        RegistrationStateDoesNotAllowDeregistration,
        ParsingError,
        /// <summary>
        /// This case should never happen with VR RalroTra because we never try to deactivate the trial keys.
        /// </summary>
        TrialKeysCannotBeDeregistered,
    }

    /// <summary>
    /// None is first, so an unset value reports no failure. Members take their values by position.
    /// </summary>
    public enum ActivationFailureType
    {
        None,
        /// <summary>
        /// This should NEVER happen. If it does, there was definitively an unexpected change in Cryptolense or integration error.
        /// </summary>
        Unknown,
        InvalidKey,
        KeyNotFound,
        MaximumNumberOfRegistrationsReached,
        /// <summary>
        /// This case should never happen with VR RalroTra as we have not blocked any Keys.
        /// </summary>
        BlockedKey
    }

    

    public enum GetKeyFailureType
    {
        None,
        /// <summary>
        /// This should NEVER happen. If it does, there was definitively an unexpected change in Cryptolense or integration error.
        /// </summary>
        Unknown,
        KeyNotFound,
        InvalidKey
    }

    public enum LoginFailureType
    {
        None,
        /// <summary>
        /// This should NEVER happen. If it does, there was definitively an unexpected change in Cryptolense or integration error.
        /// </summary>
        Unknown,
        InvalidKey,
        KeyNotFound,
        MaximumNumberOfActivatedMachines
    }
}
