/*
 * Shows a panel of material variants for one picked MaterialCollider and sends color-picker
 * changes to the variant clicked last. Enable rebuilds the variant entries under
 * uiMaterialsParent, gives each one the collider and its own material copy, and remembers the
 * collider. UIMaterial entries reach back through the static Instance to show the picker and
 * record themselves as lastUIMaterialClicked. Exit hides the panel and deselects the remembered
 * collider, so Enable must have run first.
 */
using Main.Galmeno.Application.Model.Behaviour;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions.ColorPicker;

namespace UI.MaterialDetailView
{
    public class MaterialUISystem : MonoBehaviour
    {
        public Transform uiMaterialsParent;
        public Button ExitButton;

        public ColorPickerControl colorPicker;

        [HideInInspector] public MaterialCollider lastMaterialPicked;
        [HideInInspector] public UIMaterial lastUIMaterialClicked;

        /// <summary>
        /// Set in Awake, so the last MaterialUISystem to wake is the one every UIMaterial talks to.
        /// </summary>
        private static MaterialUISystem instance;

        public static MaterialUISystem Instance => instance;

        void Awake()
        {
            instance = this;
        }

        public bool Enabled => GetComponentInChildren<Canvas>().enabled;

        public void Enable(MaterialCollider matCol, Transform[] materialVariants)
        {
            transform.GetChild(0).gameObject.SetActive(true);

            for (int i = 0; i < uiMaterialsParent.childCount; i++)
            {
                uiMaterialsParent.GetChild(i).GetComponentInChildren<UIMaterial>().material = null;
                // Destroy is deferred to the end of the frame, so childCount and the child indices
                // stay stable through this loop.
                Destroy(uiMaterialsParent.GetChild(i).gameObject);
            }


            for (int i = 0; i < materialVariants.Length; i++)
            {
                UIMaterial uiMat = Instantiate(materialVariants[i], Vector3.zero, Quaternion.identity,
                    uiMaterialsParent).GetComponentInChildren<UIMaterial>();
                uiMat.matColl = matCol;
                // Copies the prefab's material so that picker color changes tint only this entry,
                // not the shared asset.
                uiMat.material = new Material(uiMat.material);
            }


            lastMaterialPicked = matCol;

            colorPicker.gameObject.SetActive(false);
        }

        public void Disable()
        {
            transform.GetChild(0).gameObject.SetActive(false);
        }

        private void Start()
        {
            ExitButton.OnClickAsObservable()
                .Subscribe(_ => { OnExitClick(); });

            colorPicker.onValueChanged.AsObservable().Subscribe(v => { SetColor(v); });
            Disable();
        }

        private void OnExitClick()
        {
            Disable();
            lastMaterialPicked.DeselectMaterial();
        }

        private void SetColor(Color value)
        {
            if (lastUIMaterialClicked != null)
            {
                lastUIMaterialClicked.material.color = value;
            }
        }
    }
}
