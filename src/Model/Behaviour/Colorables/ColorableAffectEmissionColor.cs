/*
 * Applies a colour, scaled by an intensity, as the emission colour of chosen material slots on the
 * MeshRenderer of the same object. The slot materials are gathered once and cached, either during
 * injection or on first use.
 */
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;
using Zenject;
using Debug = UnityEngine.Debug;

namespace Model.Behaviour.Colorables {
    [RequireComponent(typeof(MeshRenderer))]
    public class ColorableAffectEmissionColor : MonoBehaviour {
        [Tooltip("Set the Intensity to multiply the color with. 1F is the default")]
        public float Intensity = 1f;

        [Tooltip("Add all fadeMaterial indices of THIS MeshRenderer which should be affected")]
        public int[] AffectedMaterialIndices;

        Material[] mats;

        [Inject]
        [UsedImplicitly]
        void Inject() {
            mats = AffectedMaterials;
        }

        Material[] AffectedMaterials {
            get {
                if (mats != null)
                    return mats;

                //instantiates a new material
                //SHOULD ONLY HAPPEN ON OBJECTS PLACED RUNTIME

                if (UnityEngine.Application.isPlaying) {
                    // MeshRenderer.materials hands out per-renderer material copies, so colour
                    // changes affect only this object; each index in AffectedMaterialIndices must
                    // lie within that array or the lookup throws.
                    var materials = GetComponent<MeshRenderer>().materials;
                    mats = AffectedMaterialIndices.Select(i => materials[i]).ToArray();
                }

                //THIS MAY NOT BE EXECUTED ON PREFABS!!!
                //otherwise the materials get slowly saved into the prefab!!!

                return mats;
            }
        }

        public void SetEmissionColor(Color color) {
            // Intensity is converted with LinearToGammaSpace before multiplying; the default of 1
            // maps to 1 and leaves the colour unchanged.
            var modifiedColor = color * Mathf.LinearToGammaSpace(Intensity);
            foreach (var material in AffectedMaterials) {
                material.SetColor("_EmissionColor", modifiedColor);
            }
        }

        [System.Diagnostics.Conditional("DEBUG_COLORABLEAFFECTEMISSIONCOLOR")]
        static void Log(string msg) { }
    }
}
