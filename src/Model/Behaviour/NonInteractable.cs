using UnityEngine;

namespace Model.Behaviour
{
    /// <summary>
    /// Marks an item that cannot be selected.
    /// </summary>
    public class NonInteractable : MonoBehaviour
    {
    }
}
