/*
 * Shrinks a color picker panel to MinimizedSize with its input field, HSV field, sliders and
 * presets hidden, and restores them at MaximizedSize while the pointer is over it. Start collapses
 * it once, then pointer enter and exit switch between the two states. IsMinimizable set to false
 * turns all of this off and leaves the panel as laid out.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.DetailView
{
    public class DetailItemViewColorpicker : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public Image Color;
        public TMP_InputField ColorInputField;
        public RectTransform HSVField;
        public RectTransform Sliders;
        public RectTransform Presets;

        /// <summary>
        /// Read in Start and on each pointer event, so changing it at runtime stops later switching
        /// but keeps whichever state the panel is in.
        /// </summary>
        public bool IsMinimizable = true;

        public Vector2 MinimizedSize;
        public Vector2 MaximizedSize;

        private RectTransform rect;

        private void Start()
        {
            // Cached before the first minimize, because both size methods write its sizeDelta.
            rect = GetComponent<RectTransform>();

            if (IsMinimizable)
            {
                MinimizeColorPicker();
            }
        }


        private void MinimizeColorPicker()
        {
            ColorInputField.gameObject.SetActive(false);
            HSVField.gameObject.SetActive(false);
            Sliders.gameObject.SetActive(false);
            Presets.gameObject.SetActive(false);

            rect.sizeDelta = MinimizedSize;
        }

        private void MaximizeColorPicker()
        {
            ColorInputField.gameObject.SetActive(true);
            HSVField.gameObject.SetActive(true);
            Sliders.gameObject.SetActive(true);
            Presets.gameObject.SetActive(true);

            rect.sizeDelta = MaximizedSize;
        }


        public void OnPointerEnter(PointerEventData eventData)
        {
            if (IsMinimizable)
            {
                MaximizeColorPicker();
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (IsMinimizable)
            {
                MinimizeColorPicker();
            }
        }
    }
}
