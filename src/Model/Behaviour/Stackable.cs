using UnityEngine;

namespace Model.Behaviour
{
    /// <summary>
    /// Marks an item that others can be placed on (a stage element); a carpet takes only items that can be stacked.
    /// </summary>
    public class Stackable : MonoBehaviour
    {
        public bool IsCarpet;
    }
}
