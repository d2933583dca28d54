/*
 * Serializable selection visuals: the material that marks selection and the marquee Image, each
 * with a string ID constant.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace UI.Visualization.Selection
{
    [System.Serializable]
    public struct SelectionSettings
    {
        [Tooltip("Add the IsSelectedMaterial here which is used to signify selection")]
        public Material IsSelectedMaterial;
        public const string IsSelectedMaterialID = "IsSelectedMaterial";

        /// <summary>
        /// FormerlySerializedAs lets values saved under the old field name SelectionBoxPrefab load
        /// into this field. Removing it would drop those saved references.
        /// </summary>
        [FormerlySerializedAs("SelectionBoxPrefab")]
        [Tooltip("Add the prefab used for the marquee visuals here")]
        public Image MarqueeSelectionImage;
        public const string MarqueeSelectionImageID = "MarqueeSelectionImageID";
    }
}
