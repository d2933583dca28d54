/*
 * Serializable holder for the glass material reference.
 */
using UnityEngine;

namespace UI.Visualization
{
    [System.Serializable]
    public struct CustomMaterials
    {
        public Material GlassMaterial;
    }
}
