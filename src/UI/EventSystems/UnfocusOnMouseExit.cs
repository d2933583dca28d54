/*
 * Clears the event system's selection when the pointer leaves this object, dropping keyboard
 * focus.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace UI.EventSystems
{
    public class UnfocusOnMouseExit : MonoBehaviour, IPointerExitHandler
    {
        public void OnPointerExit(PointerEventData eventData)
        {
            EventSystem.current.SetSelectedGameObject(null);
        }
    }
}
