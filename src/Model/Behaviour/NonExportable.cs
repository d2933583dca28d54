using UnityEngine;

namespace Model.Behaviour
{
    /// <summary>
    /// Marks an item that is left out of exports and may touch the room's interior.
    /// </summary>
    public class NonExportable : MonoBehaviour
    {
    }
}
