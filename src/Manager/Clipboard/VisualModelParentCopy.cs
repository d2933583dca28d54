/*
 * An empty MonoBehaviour with no members, so it does nothing but mark a GameObject.
 */
using UnityEngine;

namespace Manager.Clipboard
{
    public class VisualModelParentCopy : MonoBehaviour
    {
    }
}
