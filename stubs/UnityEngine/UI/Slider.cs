// Stand-in for UnityEngine.UI.Slider and Scrollbar: the value is clamped to its range and onValueChanged
// fires when it changes; a drag sets the value from the pointer's place across the widget's rect.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public partial class Slider : Selectable, IDragHandler, IInitializePotentialDragHandler
	{
		public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		[SerializeField] Direction m_Direction = Direction.LeftToRight;
		[SerializeField] float m_MinValue;
		[SerializeField] float m_MaxValue = 1f;
		[SerializeField] protected float m_Value;
		[NonSerialized] SliderEvent m_OnValueChanged = new SliderEvent();

		protected Slider() { }

		public Direction direction { get => m_Direction; set => m_Direction = value; }
		public float minValue { get => m_MinValue; set { if (m_MinValue != value) { m_MinValue = value; Set(m_Value); } } }
		public float maxValue { get => m_MaxValue; set { if (m_MaxValue != value) { m_MaxValue = value; Set(m_Value); } } }
		public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

		public virtual float value
		{
			get => m_Value;
			set => Set(value);
		}

		public float normalizedValue
		{
			get => Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : Mathf.InverseLerp(m_MinValue, m_MaxValue, value);
			set => this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value);
		}

		public virtual void SetValueWithoutNotify(float input) => Set(input, false);

		float ClampValue(float input)
		{
			return Mathf.Clamp(input, Math.Min(m_MinValue, m_MaxValue), Math.Max(m_MinValue, m_MaxValue));
		}

		// Internal (Unity keeps it protected); the project calls it through UISetExtensions.
		internal void Set(float input, bool sendCallback = true)
		{
			float v = ClampValue(input);
			if (m_Value == v)
				return;
			m_Value = v;
			if (sendCallback)
				m_OnValueChanged.Invoke(v);
		}

		public virtual void OnInitializePotentialDrag(PointerEventData eventData) => eventData.useDragThreshold = false;

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (!IsActive() || !IsInteractable() || eventData.button != PointerEventData.InputButton.Left)
				return;
			var rt = transform as RectTransform;
			if (rt == null)
				return;
			var local = rt.InverseTransformPoint(eventData.position);
			var r = rt.rect;
			bool horizontal = m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft;
			float t = horizontal ? (r.width > 0f ? (local.x - r.xMin) / r.width : 0f) : (r.height > 0f ? (local.y - r.yMin) / r.height : 0f);
			t = Mathf.Clamp01(t);
			if (m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom)
				t = 1f - t;
			normalizedValue = t;
		}

		public override void OnPointerDown(PointerEventData eventData)
		{
			base.OnPointerDown(eventData);
			OnDrag(eventData);
		}
	}

	public partial class Scrollbar : Selectable, IBeginDragHandler, IDragHandler, IInitializePotentialDragHandler
	{
		public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

		[Serializable]
		public class ScrollEvent : UnityEvent<float> { }

		[SerializeField] Direction m_Direction = Direction.LeftToRight;
		[SerializeField] float m_Value;
		[SerializeField] float m_Size = 0.2f;
		[NonSerialized] ScrollEvent m_OnValueChanged = new ScrollEvent();

		protected Scrollbar() { }

		public Direction direction { get => m_Direction; set => m_Direction = value; }
		public float size { get => m_Size; set => m_Size = Mathf.Clamp01(value); }
		public ScrollEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

		public float value
		{
			get => m_Value;
			set => Set(value);
		}

		public virtual void SetValueWithoutNotify(float input) => Set(input, false);

		void Set(float input, bool sendCallback = true)
		{
			float before = value;
			m_Value = Mathf.Clamp01(input);
			if (before != value && sendCallback)
				m_OnValueChanged.Invoke(value);
		}

		public virtual void OnInitializePotentialDrag(PointerEventData eventData) => eventData.useDragThreshold = false;
		public virtual void OnBeginDrag(PointerEventData eventData) { }
		public virtual void OnDrag(PointerEventData eventData) { }
	}
}
