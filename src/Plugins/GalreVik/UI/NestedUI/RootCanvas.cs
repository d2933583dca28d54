using UnityEngine;

namespace Plugins.GalreVik.UI.NestedUI {
    /// <summary>
    /// Acts as an Parent Canvas where child canvas can be injected in. This is needed where there are USS with a
    /// RootCanvas and sub-scenes that should be children of the RootCanvas hierarchically.
    /// How this works:
    /// - Add this (RootCanvas) script to a prefab of `Canvas` which has a `Presenter` component attached to it. (it
    /// probably already has the Presenter attached)
    /// - Add `CanvasChild.cs` to all sub-scene prefabs.
    /// </summary>
    [RequireComponent(typeof(Canvas))]
    public class RootCanvas : MonoBehaviour {
    }
}
