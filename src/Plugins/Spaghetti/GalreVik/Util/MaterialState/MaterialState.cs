/*
 * Pairs a renderer with a saved materials array so its materials can be swapped and later restored
 * with Revert.
 */
using System.Diagnostics;
using System.Linq;
using UnityEngine;

namespace Plugins.Spaghetti.GalreVik.Util.MaterialState
{
    public class MaterialState
    {
        private readonly Renderer rend;
        public readonly Material[] Materials;

        public MaterialState(Renderer rend, Material[] materials) {
            this.rend = rend;
            Materials = materials;
        }

        public void Revert()
        {
            // Revert and SetMaterials do nothing when the renderer is missing or the array is null
            // or empty, so an empty saved state never clears the renderer.
            if (rend == null || Materials == null || Materials.Length == 0)
            {
                return;
            }
            rend.materials = Materials;
        }

        public void SetMaterials(Material[] mats)
        {
            if (rend == null || mats == null || mats.Length == 0)
            {
                return;
            }
            rend.materials = mats;
        }

        public void SetMaterial(Material m)
        {
            rend.material = m;
        }

        public void SetAllMaterials(Material m)
        {
            if (rend == null || rend.materials[0] == null)
            {
                return;
            }
            // Copies m once, then gives each slot its own copy of that material with the slot's
            // main texture carried over. For example, three slots yield three new materials with
            // m's settings but their original textures.
            var newMat = new Material(m.shader);
            newMat.CopyPropertiesFromMaterial(m);
            rend.materials = rend.materials.Select(mat =>
            {
                var slotMat = new Material(newMat);
                slotMat.mainTexture = mat.mainTexture;
                return slotMat;
            }).ToArray();
        }
        
        [Conditional("DEBUG_MATERIALSTATE")]
        private static void Log(string msg)
        {
        }
    }
}
