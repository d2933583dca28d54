// Stand-in for the event data of UnityEngine.EventSystems: BaseEventData, PointerEventData, AxisEventData and
// RaycastResult, plain holders of what an input event carries.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public abstract class AbstractEventData
	{
		protected bool m_Used;

		public virtual bool used => m_Used;
		public virtual void Use() => m_Used = true;
		public virtual void Reset() => m_Used = false;
	}

	public class BaseEventData : AbstractEventData
	{
		readonly EventSystem eventSystem;

		public BaseEventData(EventSystem eventSystem) => this.eventSystem = eventSystem;

		public GameObject selectedObject
		{
			get => eventSystem != null ? eventSystem.currentSelectedGameObject : null;
			set => eventSystem?.SetSelectedGameObject(value, this);
		}
	}

	public class AxisEventData : BaseEventData
	{
		public AxisEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }

		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		public GameObject pointerEnter { get; set; }
		public GameObject lastPress { get; private set; }
		public int pointerId { get; set; } = -1;
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public int clickCount { get; set; }
		public Vector2 scrollDelta { get; set; }
		public bool useDragThreshold { get; set; } = true;
		public bool dragging { get; set; }
		public InputButton button { get; set; } = InputButton.Left;

		GameObject press;

		public GameObject pointerPress
		{
			get => press;
			set
			{
				if (press == value)
					return;
				lastPress = press;
				press = value;
			}
		}

		public override string ToString() => $"PointerEventData button={button} position={position} scrollDelta={scrollDelta} press={pointerPress} enter={pointerEnter}";
	}

	public struct RaycastResult
	{
		GameObject hit;

		public GameObject gameObject { get => hit; set => hit = value; }
		public BaseRaycaster module;
		public float distance;
		public float index;
		public int depth;
		public int sortingOrder;
		public Vector3 worldPosition;
		public Vector3 worldNormal;
		public Vector2 screenPosition;

		public bool isValid => hit != null;

		public void Clear() => this = default;

		public override string ToString() => isValid ? $"Name: {hit.name}, module: {module}, distance: {distance}, depth: {depth}" : "";
	}
}
