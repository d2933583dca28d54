/*
 * Declares no members; it only adds a component type that can be attached to GameObjects.
 */
using UnityEngine;

namespace Plugins.Spaghetti.GalreVik.UI.Notifications.Types
{
    public class ShortcutInfolist : MonoBehaviour
    {
    }
    
}
