using UnityEngine;

namespace Model.Behaviour
{
    /// <summary>
    /// Marks an item that the detail view does not show.
    /// </summary>
    public class HideInDetailView : MonoBehaviour
    {
    }
}
