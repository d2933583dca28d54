using UnityEngine;

namespace Model.Behaviour
{
    /// <summary>
    /// Marks an item whose scale the user may change (a placeholder), so that a loaded preset keeps its scale.
    /// </summary>
    public class CustomScaleable : MonoBehaviour
    {
    }
}
