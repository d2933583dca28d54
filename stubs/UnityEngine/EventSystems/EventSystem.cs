// Stand-in for UnityEngine.EventSystems.EventSystem: the current event system, the selected object (Select and
// Deselect events go out through ExecuteEvents) and the "is the pointer over the UI" question.
// Pointer rule of the stand-in (nothing is drawn, so nothing can be hit by position): the player names the UI
// object under the mouse with EventSystem.SetPointerOver(go) (it does so when it clicks or hovers a widget);
// the mouse stays over it until Input.mousePosition changes. RaycastAll then reports that object and its
// ancestors that are raycast targets (an enabled Graphic with raycastTarget, or an enabled Selectable) and
// that no CanvasGroup with blocksRaycasts == false covers; IsPointerOverGameObject is true when there is one.
// The player presses through EventSystem.Press, which clears the selected object as Unity's input module does.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> systems = new List<EventSystem>();
		static GameObject pointerOver;
		static Vector3 pointerOverAt;

		GameObject selected;
		bool selecting;

		public static EventSystem current
		{
			get => systems.Count > 0 ? systems[0] : null;
			set
			{
				if (value == null)
					return;
				systems.Remove(value);
				systems.Insert(0, value);
			}
		}

		public GameObject currentSelectedGameObject => selected;
		public bool alreadySelecting => selecting;
		public bool isFocused => true;

		protected override void OnEnable()
		{
			base.OnEnable();
			systems.Add(this);
		}

		protected override void OnDisable()
		{
			systems.Remove(this);
			base.OnDisable();
		}

		public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));

		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			if (selecting)
			{
				Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
				return;
			}
			selecting = true;
			try
			{
				if (ReferenceEquals(selected, this.selected))
					return;
				var old = this.selected;
				ExecuteEvents.Execute(old, pointer, ExecuteEvents.deselectHandler);
				this.selected = selected;
				ExecuteEvents.Execute(selected, pointer, ExecuteEvents.selectHandler);
			}
			finally
			{
				selecting = false;
			}
		}

		// Not a Unity member: the player names the UI object under the mouse (null: none). See the file comment.
		public static void SetPointerOver(GameObject target)
		{
			pointerOver = target;
			pointerOverAt = Input.mousePosition;
		}

		// Not a Unity member: a press of the pointer on the object, as the input module handles it: a press on anything but
		// the selected object's selectable (the plan, say) clears the selection first; returns the object that took the press.
		public static GameObject Press(GameObject target, PointerEventData data)
		{
			if (current != null && ExecuteEvents.GetEventHandler<ISelectHandler>(target) != current.selected)
				current.SetSelectedGameObject(null, data);
			return ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
		}

		// Not a Unity member: the UI object under the mouse by the rule above, or null.
		public static GameObject PointerOver => pointerOver != null && Input.mousePosition == pointerOverAt && pointerOver.activeInHierarchy ? pointerOver : null;

		public bool IsPointerOverGameObject() => IsPointerOverGameObject(-1);

		public bool IsPointerOverGameObject(int pointerId)
		{
			var results = new List<RaycastResult>();
			RaycastAll(new PointerEventData(this) { position = Input.mousePosition }, results);
			return results.Count > 0;
		}

		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
			var target = PointerOver;
			if (target == null || (Vector2)pointerOverAt != eventData.position)
				return;
			Collect(target.transform, null, eventData.position, raycastResults);
		}

		// The raycast targets from the object up to (and including) the stop transform, frontmost (deepest) first.
		internal static void Collect(Transform from, Transform stop, Vector2 position, List<RaycastResult> results)
		{
			if (BlockedByGroup(from))
				return;
			int depth = 0;
			for (var t = from.parent; t != null; t = t.parent)
				depth++;
			for (var t = from; t != null; t = t.parent, depth--)
			{
				if (IsRaycastTarget(t.gameObject))
					results.Add(new RaycastResult
					{
						gameObject = t.gameObject,
						module = t.GetComponentInParent<BaseRaycaster>(),
						depth = depth,
						index = results.Count,
						screenPosition = position,
						worldPosition = t.position
					});
				if (t == stop)
					break;
			}
		}

		static bool IsRaycastTarget(GameObject go)
		{
			foreach (var g in go.GetComponents<Graphic>())
				if (g.isActiveAndEnabled && g.raycastTarget)
					return true;
			foreach (var s in go.GetComponents<Selectable>())
				if (s.isActiveAndEnabled)
					return true;
			return false;
		}

		static bool BlockedByGroup(Transform t)
		{
			for (; t != null; t = t.parent)
				foreach (var g in t.GetComponents<CanvasGroup>())
				{
					if (!g.enabled)
						continue;
					if (!g.blocksRaycasts)
						return true;
					if (g.ignoreParentGroups)
						return false;
				}
			return false;
		}

		public override string ToString() => "EventSystem selected: " + (selected != null ? selected.name : "none") + ", pointer over: " + (PointerOver != null ? PointerOver.name : "none");
	}

	// Stand-in for UnityEngine.EventSystems.BaseRaycaster: a component that finds the UI objects under a pointer.
	public abstract class BaseRaycaster : UIBehaviour
	{
		public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
		public override string ToString() => "Name: " + name;
	}
}
