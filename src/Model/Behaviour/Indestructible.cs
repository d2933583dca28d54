using UnityEngine;

namespace Model.Behaviour
{
    /// <summary>
    /// Marks an item that clearing the room does not remove.
    /// </summary>
    public class Indestructible : MonoBehaviour
    {
    }
}
