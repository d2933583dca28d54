using System;
using DragSelection.Rx.Events;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;

namespace DragSelection.Rx
{
	/// <summary>
	/// Turns the event system's pointer calls on this object into one stream of events per mouse button:
	/// up (with whether the press was dragged), begin drag, drag and end drag, each knowing where the press began.
	/// </summary>
	public class PointerTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public readonly PointerEvents LeftPointer = new PointerEvents();
		public readonly PointerEvents RightPointer = new PointerEvents();
		public readonly PointerEvents MiddlePointer = new PointerEvents();

		private PointerEvents For(PointerEventData data) =>
			data.button == PointerEventData.InputButton.Left ? LeftPointer :
			data.button == PointerEventData.InputButton.Right ? RightPointer : MiddlePointer;

		public void OnPointerDown(PointerEventData data) => For(data).Down(data);
		public void OnPointerUp(PointerEventData data) => For(data).Up(data);
		public void OnBeginDrag(PointerEventData data) => For(data).BeginDrag(data);
		public void OnDrag(PointerEventData data) => For(data).Drag(data);
		public void OnEndDrag(PointerEventData data) => For(data).EndDrag(data);
	}

	public class PointerEvents
	{
		private readonly Subject<PointerUpEvent> up = new Subject<PointerUpEvent>();
		private readonly Subject<PointerBeginDragEvent> beginDrag = new Subject<PointerBeginDragEvent>();
		private readonly Subject<PointerDragEvent> drag = new Subject<PointerDragEvent>();
		private readonly Subject<PointerEndDragEvent> endDrag = new Subject<PointerEndDragEvent>();
		private PointerDownEvent pointerDown;
		private bool dragging;

		public IObservable<PointerUpEvent> OnPointerUpAsObservable => up;
		public IObservable<PointerBeginDragEvent> OnPointerBeginDragAsObservable => beginDrag;
		public IObservable<PointerDragEvent> OnPointerDragAsObservable => drag;
		public IObservable<PointerEndDragEvent> OnPointerEndDragAsObservable => endDrag;

		internal void Down(PointerEventData data)
		{
			pointerDown = new PointerDownEvent(new PointerEvent(data));
			dragging = false;
		}

		internal void Up(PointerEventData data) => up.OnNext(new PointerUpEvent(new PointerEvent(data), Press(data), dragging || data.dragging));

		internal void BeginDrag(PointerEventData data)
		{
			dragging = true;
			beginDrag.OnNext(new PointerBeginDragEvent(new PointerEvent(data), Press(data)));
		}

		internal void Drag(PointerEventData data) => drag.OnNext(new PointerDragEvent(new PointerEvent(data), Press(data)));

		internal void EndDrag(PointerEventData data) => endDrag.OnNext(new PointerEndDragEvent(new PointerEvent(data), Press(data)));

		private PointerDownEvent Press(PointerEventData data) =>
			pointerDown ?? (pointerDown = new PointerDownEvent(new PointerEvent(data.pressPosition, Vector2.zero)));
	}
}

namespace DragSelection.Rx.Events
{
	/// <summary>Where the pointer is (screen pixels) and how far it moved since the last event.</summary>
	public class PointerEvent
	{
		public Vector2 Position { get; }
		public Vector2 Delta { get; }

		public PointerEvent(Vector2 position, Vector2 delta)
		{
			Position = position;
			Delta = delta;
		}

		public PointerEvent(PointerEventData data) : this(data.position, data.delta) { }
	}

	public class PointerDownEvent
	{
		public PointerEvent Event { get; }
		public PointerDownEvent(PointerEvent e) => Event = e;
	}

	/// <summary>An event of a press: the pointer now (Event) and where the press began (PointerDown).</summary>
	public abstract class PointerPressEvent
	{
		public PointerEvent Event { get; }
		public PointerDownEvent PointerDown { get; }

		protected PointerPressEvent(PointerEvent e, PointerDownEvent pointerDown)
		{
			Event = e;
			PointerDown = pointerDown;
		}
	}

	public class PointerUpEvent : PointerPressEvent
	{
		public bool Dragged { get; }
		public PointerUpEvent(PointerEvent e, PointerDownEvent down, bool dragged) : base(e, down) => Dragged = dragged;
	}

	public class PointerBeginDragEvent : PointerPressEvent
	{
		public PointerBeginDragEvent(PointerEvent e, PointerDownEvent down) : base(e, down) { }
	}

	public class PointerDragEvent : PointerPressEvent
	{
		public PointerDragEvent(PointerEvent e, PointerDownEvent down) : base(e, down) { }
	}

	public class PointerEndDragEvent : PointerPressEvent
	{
		public PointerEndDragEvent(PointerEvent e, PointerDownEvent down) : base(e, down) { }
	}
}
