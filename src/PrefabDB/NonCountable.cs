using UnityEngine;

namespace PrefabDB
{
    /// <summary>
    /// Marks an item that is not counted as an article (kept apart from the browsable prefabs).
    /// </summary>
    public class NonCountable : MonoBehaviour
    {
    }
}
