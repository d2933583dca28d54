/*
 * Serializable references for placement feedback: a material for blocked placement and a prefab
 * for wall measurement text. Each sits beside a static string ID constant that is not serialized.
 */
using UnityEngine;

namespace UI.Visualization
{
    [System.Serializable]
    public struct PlacementVisualizationSettings
    {
        [Tooltip("Add the PlacementBlockedMaterial, which is used to signify that placement failed due to blocking ")]
        public Material PlacementBlockedMaterial;
        public const string PlacementBlockedMaterialID = "PlacementBlockedMaterial";

        public Transform WallMeasurementTextPrefab;
        public const string WallMeasurementTextPrefabID = "WallMeasurementTextPrefabID";
    }
}
