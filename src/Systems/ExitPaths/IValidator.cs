/*
 * Contract for anything that can check itself and report pass or fail.
 */
namespace Systems.ExitPaths
{
    public interface IValidator
    {
        bool Validate();
    }
}
