/*
 * Stores the sort value that CanvasChild compares when placing its container among the root's
 * children.
 */
using UnityEngine;

namespace Plugins.GalreVik.UI.NestedUI {
    public class CanvasChildOrder : MonoBehaviour {
        public int Order;
    }
}
