/*
 * Enumerates the registration states a license key can be reported in.
 */
namespace Infrastructure.LoginAuthentication.Cryptolense.Keys
{
    
    public enum KeyRegisteredState
    {
        Unknown,
        Registered,
        NotRegistered,
        TimeUp,
        Blocked,
        MaximumNumberOfMachinesReached
    }
}
