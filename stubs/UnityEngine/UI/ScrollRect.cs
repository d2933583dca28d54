// Stand-in for UnityEngine.UI.ScrollRect: holds the content and viewport and a normalized scroll position
// (each axis 0..1, vertical 1 = top); a scroll or drag event moves it, and onValueChanged fires on a change.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IScrollHandler
	{
		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		[SerializeField] RectTransform m_Content;
		[SerializeField] RectTransform m_Viewport;
		[SerializeField] Vector2 m_Position = new Vector2(0f, 1f);
		[NonSerialized] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

		protected ScrollRect() { }

		public RectTransform content { get => m_Content; set => m_Content = value; }
		public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }
		public bool horizontal { get; set; } = true;
		public bool vertical { get; set; } = true;
		public float scrollSensitivity { get; set; } = 1f;
		public Vector2 velocity { get; set; }
		public ScrollRectEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

		public Vector2 normalizedPosition
		{
			get => m_Position;
			set => SetPosition(new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y)));
		}

		public float horizontalNormalizedPosition
		{
			get => m_Position.x;
			set => SetPosition(new Vector2(Mathf.Clamp01(value), m_Position.y));
		}

		public float verticalNormalizedPosition
		{
			get => m_Position.y;
			set => SetPosition(new Vector2(m_Position.x, Mathf.Clamp01(value)));
		}

		void SetPosition(Vector2 p)
		{
			if (p == m_Position)
				return;
			m_Position = p;
			m_OnValueChanged.Invoke(m_Position);
		}

		// How far the content reaches past the viewport, in pixels (at least 100, as nothing is laid out).
		Vector2 Overflow()
		{
			var view = m_Viewport != null ? m_Viewport : transform as RectTransform;
			var size = m_Content != null ? m_Content.rect.size : Vector2.zero;
			var viewSize = view != null ? view.rect.size : Vector2.zero;
			return new Vector2(Math.Max(100f, size.x - viewSize.x), Math.Max(100f, size.y - viewSize.y));
		}

		void MoveBy(Vector2 pixels)
		{
			var overflow = Overflow();
			var p = m_Position;
			if (horizontal)
				p.x -= pixels.x / overflow.x;
			if (vertical)
				p.y -= pixels.y / overflow.y;
			normalizedPosition = p;
		}

		public virtual void OnScroll(PointerEventData data)
		{
			if (!IsActive())
				return;
			var delta = data.scrollDelta;
			if (vertical && !horizontal && Math.Abs(delta.x) > Math.Abs(delta.y))
				delta.y = delta.x;
			if (horizontal && !vertical && Math.Abs(delta.y) > Math.Abs(delta.x))
				delta.x = delta.y;
			// The wheel turned up (positive y) shows the content above: the vertical position grows.
			MoveBy(new Vector2(delta.x, -delta.y) * scrollSensitivity);
		}

		public virtual void OnInitializePotentialDrag(PointerEventData eventData) => velocity = Vector2.zero;
		public virtual void OnBeginDrag(PointerEventData eventData) { }
		public virtual void OnEndDrag(PointerEventData eventData) { }

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left && IsActive())
				MoveBy(eventData.delta);
		}

		public virtual void Rebuild(CanvasUpdate executing) { }
	}
}
