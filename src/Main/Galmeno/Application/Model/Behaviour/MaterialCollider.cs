/*
 * Swaps materials in chosen slots of each child mesh renderer to show selection. Awake creates one
 * empty list per changer, and Start then fills it with the materials currently in that changer's
 * slots. Afterwards SelectMaterial, DeselectMaterial and ExchangeMaterial read and write the same
 * slots. Entry i of originMaterials matches entry i of MaterialSlots, so DeselectMaterial needs
 * Start to have run.
 */
using System.Collections.Generic;
using Plugins.Spaghetti.GalreVik.Util.MaterialState;
using UnityEngine;

namespace Main.Galmeno.Application.Model.Behaviour {
    public class MaterialCollider: MonoBehaviour  {
        public MaterialChanger[] Changers;
        public Material selectMaterial;
        public Transform[] materialVariants;

        private void Awake() {
            for (int i = 0; i < Changers.Length; i++) {
                // The lists are created here so they exist before Start fills them and before any
                // other component calls into this one.
                Changers[i].originMaterials = new List<Material>();
            }
        }

        public void Start() {
            for (int i = 0; i < Changers.Length; i++) {
                var change = Changers[i];
                var meshRenderer =
                        change.GameObject.GetComponentInChildren<MeshRenderer>();
              
                for (int q = 0; q < change.MaterialSlots.Length; q++) {
                    // Renderer.materials returns per-renderer material instances, so the stored
                    // originals are these instances rather than the shared assets.
                    change.originMaterials.Add(meshRenderer.materials[change.MaterialSlots[q]]);
                }
            }
        }

        public void SelectMaterial() {
            foreach (MaterialChanger change in Changers) {
                var meshRenderer =
                        change.GameObject.GetComponentInChildren<MeshRenderer>();

                // Renderer.materials hands back a copy of the array, so edits only take effect
                // once the array is assigned back below.
                var materials = meshRenderer.materials;
                for (int i = 0; i < change.MaterialSlots.Length; i++) {
                    materials[change.MaterialSlots[i]] = selectMaterial;
                }

                meshRenderer.materials = materials;
            }
        }

        public void DeselectMaterial() {
            foreach (MaterialChanger change in Changers) {
                var meshRenderer =
                        change.GameObject.GetComponentInChildren<MeshRenderer>();

                var materials = meshRenderer.materials;
                for (int i = 0; i < change.MaterialSlots.Length; i++) {
                    materials[change.MaterialSlots[i]] =
                            change.originMaterials[i];
                }

                meshRenderer.materials = materials;
            }
        }

        /// <summary>
        /// Unlike SelectMaterial, this also records the new material as the original, so a later
        /// DeselectMaterial keeps it.
        /// </summary>
        public void ExchangeMaterial(Material material) {
            foreach (MaterialChanger change in Changers) {
                var meshRenderer =
                        change.GameObject.GetComponentInChildren<MeshRenderer>();
                var materials = meshRenderer.materials;
                for (int i = 0; i < change.MaterialSlots.Length; i++) {
                    materials[change.MaterialSlots[i]] = material;
                    change.originMaterials[i] = material;
                }

                meshRenderer.materials = materials;
            }
        }

        /// <summary>
        /// Copies base colour, base map and its tiling from orig. It converts mat's metallic value,
        /// read as a 0 to 1 amount, into orig's remap range, then copies orig's smoothness remap,
        /// mask, normal and detail maps.
        /// </summary>
        public void CopyPropertiesFromHDRMaterial(Material orig, Material mat) {
            // copy texture and color properties
            mat.SetColor("_BaseColor", orig.GetColor("_BaseColor"));
            mat.SetTexture("_BaseColorMap", orig.GetTexture("_BaseColorMap"));
            mat.SetVector("_BaseColorMap_ST", orig.GetVector("_BaseColorMap_ST"));
            //copy metallic remap properties and apply to matallic value
            float metallicValue = mat.GetFloat("_Metallic");
            metallicValue = this.Remap(metallicValue, 0, 1, orig.GetFloat("_MetallicRemapMin"), orig.GetFloat("_MetallicRemapMax"));
            mat.SetFloat("_Metallic", metallicValue);
            //copy smoothness remap properties and the mask
            mat.SetFloat("_SmoothnessRemapMin", orig.GetFloat("_SmoothnessRemapMin"));
            mat.SetFloat("_SmoothnessRemapMax", orig.GetFloat("_SmoothnessRemapMax"));
            mat.SetTexture("_MaskMap", orig.GetTexture("_MaskMap"));
            //normal map and detail map
            mat.SetTexture("_NormalMap", orig.GetTexture("_NormalMap"));
            mat.SetTexture("_DetailMap", orig.GetTexture("_DetailMap"));
        }

        /// <summary>
        /// A linear map from one range to another; for example, 0.25 from 0..1 into 0.2..0.8 gives
        /// 0.25 × 0.6 + 0.2 = 0.35. If from1 equals to1, the result is infinite or NaN.
        /// </summary>
        private float Remap (float value, float from1, float to1, float from2, float to2) 
        {
            return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
        }
    
    }
}
