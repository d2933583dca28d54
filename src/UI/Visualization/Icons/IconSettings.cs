/*
 * Serializable icon settings: the NoPathIcon prefab plus two string name constants.
 */
using UnityEngine;

namespace UI.Visualization.Icons
{
    [System.Serializable]
    public struct IconSettings
    {
        [Tooltip("Add the NoPathIconPrefab")]
        public Icon NoPathIconPrefab;
        public const string NoPathIconPool = "NoPathIconPool";

        public const string Icons = "Icons";
    }
}
