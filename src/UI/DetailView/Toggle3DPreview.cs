using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

namespace UI.DetailView
{
    /// <summary>
    ///     Script dedicated to the 3D preview box window to toggle the window open and closed.
    /// </summary>
    public class Toggle3DPreview : MonoBehaviour, IPointerClickHandler
    {
        /// <summary>
        /// Keeps values that were serialized under the old field name "go".
        /// </summary>
        [FormerlySerializedAs("go")]
        public GameObject PreviewGameObject; // Actually is an empty GameObject as a container
        public RectTransform PreviewWindow;

        public void OnPointerClick(PointerEventData eventData)
        {
            // Only the left button toggles; other buttons are ignored.
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }

            PreviewGameObject.SetActive(!PreviewGameObject.activeSelf);
            // The height follows the new state: 350 when open, 50 when closed, with the current
            // anchors kept.
            PreviewWindow.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, PreviewGameObject.activeSelf ? 350 : 50);
        }
    }
}
