/*
 * Turns a placeable object into a selectable item by recording its original looks and swapping
 * highlight materials in and out. Zenject calls Inject to supply the instance manager. Initialize
 * then runs InitializeVisuals, which records the sprite colours and materials, finds an impostor,
 * and stores one MaterialState for each eligible mesh renderer. SetMaterial applies a highlight to
 * the sprites, the impostor and those meshes, and ResetMaterial restores them from the recorded
 * state, so it depends on InitializeVisuals having run first. OnDestroy uses the instance manager
 * to drop the registration under ID and InstanceID.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Model.VariantGroups;
using Infrastructure.Enums.Categories;
using Infrastructure.IModel;
using JetBrains.Annotations;
using Manager;
using Plugins.Spaghetti.GalreVik.Util.MaterialState;
using Presentation.View;
using UnityEngine;
using UnityEngine.Serialization;
using Zenject;

namespace Main.Galmeno.Application.Model.Behaviour {
    [DisallowMultipleComponent, SelectionBase]
    public class Item :
        MonoBehaviour,
        IItem,
        IHasVariantGroup,
        IInitializable {
        /// <summary>
        /// Defaults to -1 until an ID is serialized; values saved under the name internalID still
        /// load into this field.
        /// </summary>
        [HideInInspector, SerializeField,
         FormerlySerializedAs("internalID")]
        private int id = -1;

        public int ID { get { return id; } }

        /// <summary>
        /// Taken from a static counter when each Item object is constructed, so the values are
        /// distinct and increasing within the process, starting at 0; they are not serialized.
        /// </summary>
        [NonSerialized] public readonly int InstanceID =
                instanceIDcounter++;
        private static int instanceIDcounter = 0;

        /// <summary>
        /// One entry per mesh renderer that is neither an impostor nor listed in
        /// TransformsToNotChangeSelectMaterial; SetMaterial and ResetMaterial act only on these.
        /// </summary>
        private readonly List<MaterialState> originalMaterials =
                new List<MaterialState>();

        public VariantGroup VariantGroup;

        public string VariantName;

        private MeshRenderer[] meshRenderers;

        /// <summary>
        /// A group named "Chair" with VariantName "Red" gives "Chair Red"; with no group the result
        /// is just "Red".
        /// </summary>
        public string FullName {
            get {
                return
                        (VariantGroup != null ?
                            VariantGroup.name + " " :
                            "") +
                        VariantName;
            }
        }

        /// <summary>
        /// Called by Zenject; the stored manager is later used in OnDestroy and returned by
        /// GetInjectedValue.
        /// </summary>
        [Inject]
        [UsedImplicitly]
        private void Inject(IInstanceManager instanceManager) {
            this.instanceManager = instanceManager;
            TopDownIcon = GetComponentInChildren<ItemTopdownIcon>();
        }

        /// <summary>
        /// Mesh renderers on these transforms are left out of originalMaterials, so highlighting
        /// never recolours them.
        /// </summary>
        public Transform[] TransformsToNotChangeSelectMaterial;

        public Action<bool> PublishActivation;

        private SpriteRenderer[] spriteRenderers;

        private Impostor impostor;

        public bool HasImpostor;
        public bool RenderIsDynamic;

        public ItemTopdownIcon TopDownIcon;

        private Color[] originalSpriteColors;
        private Material[] originalSpriteMaterial;

        public static Material SelectedMat;

        public Sprite PreviewImage;

        private IInstanceManager instanceManager;

        /// <summary>
        /// Falls back to the icon lookup if injection did not set one; SelectedMat is static, so
        /// every Item shares it and each Start reloads it.
        /// </summary>
        private void Start() {
            if (TopDownIcon == null) {
                TopDownIcon =
                        GetComponentInChildren<ItemTopdownIcon>();
            }

            SelectedMat =
                    (Material)Resources.Load("SelectedMaterial",
                            typeof(Material));
        }

        /// <summary>
        /// With a top-down icon, every non-sprite renderer under go moves to layer 8; in both
        /// branches instancing is switched off on the renderer's own material instance, because
        /// Renderer.material creates an instance per renderer.
        /// </summary>
        public void UpdateLayersForIconUse(GameObject go) {
            if (TopDownIcon != null) {
                foreach (var rend in
                        go.GetComponentsInChildren<Renderer>()) {
                    // An exact type test, so only plain SpriteRenderers are skipped.
                    if (rend.GetType() ==
                            typeof(SpriteRenderer)) continue;

                    rend.gameObject.layer = 8;
                    rend.material.enableInstancing = false;
                }
            } else {
                foreach (var rend in
                        go.GetComponentsInChildren<Renderer>()) {
                    rend.material.enableInstancing = false;
                }
            }
        }

        public void Initialize() {
            InitializeVisuals();
        }

        /// <summary>
        /// Zip pairs the filtered renderers with the given arrays in order and stops at the shorter
        /// sequence; for example, 3 eligible renderers and 2 arrays give 2 states. The arrays must
        /// be in the order GetOriginalMaterials produces for the same hierarchy.
        /// </summary>
        public void SetOriginalMaterials(
                IEnumerable<Material[]> materials) {
            originalMaterials.Clear();
            meshRenderers = GetComponentsInChildren<MeshRenderer>();
            originalMaterials.AddRange(
                    meshRenderers.
                            Where(rend =>
                                    rend.GetComponent<Impostor>() == null &&
                                    !TransformsToNotChangeSelectMaterial.
                                            Contains(rend.transform)).
                            Zip(materials,
                                    (rend, mats) =>
                                            new MaterialState(rend, mats)));
        }

        /// <summary>
        /// Yields the arrays in renderer order, which matches what SetOriginalMaterials expects.
        /// </summary>
        public IEnumerable<Material[]> GetOriginalMaterials() =>
                originalMaterials.Select(state => state.Materials);

        private void InitializeVisuals() {
            spriteRenderers =
                    GetComponentsInChildren<SpriteRenderer>();
            if (spriteRenderers.Count() > 0) {
                originalSpriteColors = new Color[spriteRenderers.Count()];
                originalSpriteMaterial =
                        new Material[spriteRenderers.Count()];

                // Records each sprite's colour and material instance for ResetMaterial, and raises
                // its sorting order to 5.
                for (var i = 0; i < spriteRenderers.Count(); i++) {
                    originalSpriteColors[i] = spriteRenderers[i].color;
                    originalSpriteMaterial[i] =
                            spriteRenderers[i].material;
                    spriteRenderers[i].sortingOrder = 5;
                }
            }

            impostor = GetComponentInChildren<Impostor>();
            if (impostor != null) {
                // Only ever set to true here and never cleared, so it stays true after an impostor
                // is removed.
                HasImpostor = true;
            }

            meshRenderers = GetComponentsInChildren<MeshRenderer>();
            // Returning early keeps materials already supplied through SetOriginalMaterials from
            // being overwritten by the current ones.
            if (originalMaterials.Count != 0)
                return;

            foreach (var meshRend in meshRenderers) {
                bool isSelectable =
                        !TransformsToNotChangeSelectMaterial.
                               Contains(meshRend.transform);

                if (meshRend.GetComponent<Impostor>() == null &
                    isSelectable) {
                    // sharedMaterials captures the assets themselves without creating per-renderer
                    // instances.
                    originalMaterials.
                            Add(new MaterialState(meshRend,
                                    meshRend.sharedMaterials));
                }
            }
        }

        /// <summary>
        /// Clearing the list first stops the early return, so the current mesh materials are
        /// recorded again.
        /// </summary>
        public void UpdateVisuals() {
            originalMaterials.Clear();
            InitializeVisuals();
        }

        /// <summary>
        /// Sprites always receive the shared SelectedMat whatever is passed in; only the mesh
        /// states receive the argument.
        /// </summary>
        public void SetMaterial(Material material) {
            if (spriteRenderers != null &&
                spriteRenderers.Count() > 0) {
                for (var i = 0; i < spriteRenderers.Count(); i++) {
                    spriteRenderers[i].material = SelectedMat;
                }
            }

            if (impostor != null) {
                SetImpostorMaterial();
            }

            foreach (var state in originalMaterials) {
                state.SetAllMaterials(material);
            }
        }

        /// <summary>
        /// Writes the impostor's SelectMat texture into both the albedo and emission slots of its
        /// renderer's material instance.
        /// </summary>
        private void SetImpostorMaterial() {
            var mat =
                    impostor.gameObject.
                            GetComponent<Renderer>().
                            material;
            mat.SetTexture("_Albedo", impostor.SelectMat);
            mat.SetTexture("_Emission", impostor.SelectMat);
        }

        /// <summary>
        /// Puts back the impostor's own albedo and emission textures.
        /// </summary>
        private void ResetImpostorMaterial() {
            var mat =
                    impostor.gameObject.
                            GetComponent<Renderer>().
                            material;
            mat.SetTexture("_Albedo", impostor.OrigMat);
            mat.SetTexture("_Emission", impostor.OrigEmission);
        }

        public void ResetMaterial() {
            if (spriteRenderers.Count() > 0) {
                for (var i = 0; i < spriteRenderers.Count(); i++) {
                    spriteRenderers[i].material =
                            originalSpriteMaterial[i];
                }
            }

            if (impostor != null) {
                ResetImpostorMaterial();
            }

            foreach (var state in originalMaterials) {
                state.Revert();
            }
        }

        /// <summary>
        /// The null-conditional skips removal for items that were never injected.
        /// </summary>
        private void OnDestroy() {
            instanceManager?.Remove(id, InstanceID);
        }

        public IVariantGroup GetVariantGroup() => VariantGroup;

        public string GetDisplayName() => FullName;

        public string GetVariantName() => VariantName;

        public GameObject GetGameObject() => gameObject;

        public Sprite GetPreviewImage() => PreviewImage;

        public object GetInjectedValue() => instanceManager;

        public int GetUniqueId() => ID;

        /// <summary>
        /// For example, ID 5, VariantName "Red" and InstanceID 3 give "Item (ID:5): Red with
        /// instanceID:3".
        /// </summary>
        public override string ToString() =>
                $"Item (ID:{ID}): {VariantName}" +
                    $" with instanceID:{InstanceID}";

        /// <summary>
        /// Calls to this method are compiled in only when DEBUG_ITEM is defined.
        /// </summary>
        [Conditional("DEBUG_ITEM")]
        private static void Log(string msg) {
        }

        public void UpdateLayersForIconUse() {
        }

        // a copy of the item's model on the mini model preview layer
        public Cysharp.Threading.Tasks.UniTask<GameObject> InstantiateModelCopy() {
            // The copy is made synchronously, so the returned task is already complete.
            var copy = Instantiate(gameObject);
            // Passing true includes inactive children, so the whole hierarchy moves to the preview
            // layer.
            foreach (var t in copy.GetComponentsInChildren<Transform>(true))
                t.gameObject.layer = (int)Infrastructure.Layers.Layer.MiniModelPreview;
            return Cysharp.Threading.Tasks.UniTask.FromResult(copy);
        }
    }
}
