/*
 * A clickable material variant: a click applies its material to the assigned collider, then either
 * shows the color picker preset to that material's color or, when ColorExchangable is false, hides
 * the picker.
 */
using Main.Galmeno.Application.Model.Behaviour;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace UI.MaterialDetailView
{
    public class UIMaterial : MonoBehaviour
    {
        public Material material;

        [HideInInspector] public MaterialCollider matColl;

        public bool ColorExchangable = true;

        private Button button;

        void Start()
        {
            button = GetComponentInChildren<Button>();

            button.OnClickAsObservable().Subscribe(_ => { OnClick(); });
        }


        private void OnClick()
        {
            matColl.ExchangeMaterial(material);

            if (ColorExchangable)
            {
                MaterialUISystem.Instance.colorPicker.gameObject.SetActive(true);
                // Set before CurrentColor is preset, so any change the picker reports goes to this
                // entry's material.
                MaterialUISystem.Instance.lastUIMaterialClicked = this;
                MaterialUISystem.Instance.colorPicker.CurrentColor = material.color;
            }
            else
            {
                MaterialUISystem.Instance.colorPicker.gameObject.SetActive(false);
            }

            MaterialUISystem.Instance.lastUIMaterialClicked = this;
        }
    }
}
