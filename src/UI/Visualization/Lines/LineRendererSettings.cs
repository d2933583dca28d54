/*
 * Holds Inspector-assigned materials for four line colours: grey, green, yellow and red. Each
 * material has a matching string ID constant. The constants are static and are not serialized, so
 * changing one affects only the code that refers to it and leaves no saved data stale.
 */
using UnityEngine;

namespace UI.Visualization.Lines
{
    [System.Serializable]
    public struct LineRendererSettings
    {
        [Tooltip("Add the grey LineRendererMaterial here.")]
        public Material GreyMaterial;

        [Tooltip("Add the green LineRendererMaterial here.")]
        public Material GreenMaterial;

        [Tooltip("Add the yellow LineRendererMaterial here.")]
        public Material YellowMaterial;

        [Tooltip("Add the red LineRendererMaterial here.")]
        public Material RedMaterial;
        public const string GreyMaterialID = "LineRenderererMaterialGreyID";
        public const string RedMaterialID = "LineRenderererMaterialRedID";
        public const string YellowMaterialID = "LineRenderererMaterialYellowID";
        public const string GreenMaterialID = "LineRenderererMaterialGreenID";
    }
}
