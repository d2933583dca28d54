/*
 * Holds Inspector-assigned references for the box importer: two default materials, plus prefabs
 * for the post-processing volume, reflection probe and directional ambient lights. Each reference
 * sits beside a string constant. The constants are static, so they are not serialized with the
 * struct, and only the Unity object references are saved.
 */
using UnityEngine;

namespace Plugins.GalreVik.BoxImporter
{
    [System.Serializable]
    public struct BoxImporterSettings
    {
        [Tooltip("Add the BoxDefaultMaterial for walls, floors and ceilings here.")]
        public Material BoxDefaultMaterial;
        public const string BoxDefaultMaterialID = "BoxDefaultMaterialID";

        [Tooltip("Add the BoxDefaultMaterial2020 for walls, floors and ceilings here.")]
        public Material BoxDefaultMaterial2020;
        public const string BoxDefaultMaterial2020ID = "BoxDefaultMaterial2020ID";

        public Transform PostProcessingVolumePrefab;
        public const string PostProcessingVolumePrefabID = "PostProcessingVolumePrefabID";

        public Transform ReflectionProbePrefab;
        public const string ReflectionProbePrefabID = "ReflectionProbePrefabID";
        
        public Transform DirectionalAmbientLightsPrefab;
        public const string DirectionalAmbientLightsPrefabID = "DirectionalAmbientLightsPrefabID";
    }
}
