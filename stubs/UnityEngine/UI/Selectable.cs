// Stand-in for UnityEngine.UI.Selectable: interactable (also switched off by a CanvasGroup above it), Select()
// through the event system, and the pointer/selection state that the derived widgets (Button, Toggle, ...) use.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[Serializable]
	public struct ColorBlock
	{
		public Color normalColor;
		public Color highlightedColor;
		public Color pressedColor;
		public Color selectedColor;
		public Color disabledColor;
		public float colorMultiplier;
		public float fadeDuration;

		public static ColorBlock defaultColorBlock => new ColorBlock
		{
			normalColor = new Color(1f, 1f, 1f, 1f),
			highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f),
			pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f),
			selectedColor = new Color(0.96f, 0.96f, 0.96f, 1f),
			disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f),
			colorMultiplier = 1f,
			fadeDuration = 0.1f
		};
	}

	[Serializable]
	public struct Navigation
	{
		[Flags]
		public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }

		public Mode mode { get; set; }

		public static Navigation defaultNavigation => new Navigation { mode = Mode.Automatic };
	}

	[RequireComponent(typeof(RectTransform))]
	public partial class Selectable : UIBehaviour, IMoveHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
	{
		[SerializeField] bool m_Interactable = true;
		[SerializeField] Graphic m_TargetGraphic;
		[SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
		[SerializeField] Navigation m_Navigation = Navigation.defaultNavigation;

		[NonSerialized] bool isPointerInside, isPointerDown, hasSelection;

		protected Selectable() { }

		public bool interactable
		{
			get => m_Interactable;
			set
			{
				if (m_Interactable == value)
					return;
				m_Interactable = value;
				var es = EventSystem.current;
				if (!value && es != null && es.currentSelectedGameObject == gameObject && !es.alreadySelecting)
					es.SetSelectedGameObject(null);
			}
		}

		public Image image { get => m_TargetGraphic as Image; set => m_TargetGraphic = value; }
		public ColorBlock colors { get => m_Colors; set => m_Colors = value; }
		public Navigation navigation { get => m_Navigation; set => m_Navigation = value; }

		// Interactable when its own flag is on and no enabled CanvasGroup above it turns interaction off.
		public virtual bool IsInteractable() => m_Interactable && CanvasGroup.AllowsInteraction(transform);

		protected bool IsHighlighted() => IsActive() && IsInteractable() && isPointerInside && !isPointerDown && !hasSelection;

		public virtual void Select()
		{
			var es = EventSystem.current;
			if (es == null || es.alreadySelecting)
				return;
			es.SetSelectedGameObject(gameObject);
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;
			if (IsInteractable() && navigation.mode != Navigation.Mode.None && EventSystem.current != null)
				EventSystem.current.SetSelectedGameObject(gameObject, eventData);
			isPointerDown = true;
		}

		public virtual void OnPointerUp(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left)
				isPointerDown = false;
		}

		public virtual void OnPointerEnter(PointerEventData eventData) => isPointerInside = true;
		public virtual void OnPointerExit(PointerEventData eventData) => isPointerInside = false;
		public virtual void OnSelect(BaseEventData eventData) => hasSelection = true;
		public virtual void OnDeselect(BaseEventData eventData) => hasSelection = false;
		public virtual void OnMove(AxisEventData eventData) { }

		protected override void OnDisable()
		{
			isPointerDown = isPointerInside = hasSelection = false;
			base.OnDisable();
		}
	}
}
