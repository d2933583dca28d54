/*
 * Single-method interface, marked obsolete, that removes an instance by unique ID and instance ID.
 */
namespace Manager
{
    [System.Obsolete("Extracted interface to mock it while moving away from the old instance manager")]
    public interface IInstanceManager
    {
        void Remove(int uniqueId, int instanceId);
    }
}
