using UnityEngine;

namespace Main.Galmeno.Application.Model.Behaviour {
    /// <summary>
    /// Marks the child of an item that is drawn as its icon in the top-down view.
    /// </summary>
    public class ItemTopdownIcon : MonoBehaviour {
    }
}
