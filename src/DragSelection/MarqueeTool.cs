using System.Linq;
using Cysharp.Threading.Tasks;
using DragSelection.Rx.Events;
using Infrastructure.Layers;
using Manager;
using Plugins.Spaghetti.GalreVik.Util.SmartKeys;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace DragSelection
{
	/// <summary>
	/// The rectangle dragged in the top view: shown while the left button drags over the floor, it fills its floor area
	/// with the placed item by the seating rules (PlacementManager.MarqueeBuild) or selects the items inside it.
	/// </summary>
	public class MarqueeTool
	{
		private readonly Image selectionBox;
		private readonly PlacementManager placementManager;
		private readonly SelectionManager selectionManager;
		private readonly InstanceManager instanceManager;
		private readonly CameraSystem cameras;

		public RectTransform ParentRectTransform { get; set; }

		public MarqueeTool([Inject(Id = "MarqueeSelectionImageID")] Image selectionBox, PlacementManager placementManager,
			SelectionManager selectionManager, InstanceManager instanceManager, CameraSystem cameras)
		{
			this.selectionBox = selectionBox;
			this.placementManager = placementManager;
			this.selectionManager = selectionManager;
			this.instanceManager = instanceManager;
			this.cameras = cameras;
			Hide();
		}

		public void Show() => selectionBox.gameObject.SetActive(true);

		public void Hide() => selectionBox.gameObject.SetActive(false);

		public void Span(Vector2 from, Vector2 to)
		{
			var box = selectionBox.rectTransform;
			box.anchorMin = box.anchorMax = box.pivot = Vector2.zero;
			box.anchoredPosition = Vector2.Min(from, to);
			box.sizeDelta = Vector2.Max(from, to) - Vector2.Min(from, to);
			if (placementManager.IsPlacing)
				placementManager.CalcMarqueeInfos(FloorBounds(from, to)).Forget();
		}

		public void Place(PointerEndDragEvent e) => placementManager.MarqueeBuild(FloorBounds(e.PointerDown.Event.Position, e.Event.Position));

		public void Select(PointerEndDragEvent e)
		{
			var camera = cameras.TopdownCamera.Camera;
			var from = e.PointerDown.Event.Position;
			var to = e.Event.Position;
			var screenRect = Rect.MinMaxRect(Mathf.Min(from.x, to.x), Mathf.Min(from.y, to.y), Mathf.Max(from.x, to.x), Mathf.Max(from.y, to.y));
			if (!SmartKeys.Modifier.Union)
				selectionManager.DeselectAll();
			foreach (var item in instanceManager.AllItems.Where(i => i != null).ToArray())
			{
				if (screenRect.Contains(camera.WorldToScreenPoint(item.transform.position)))
					selectionManager.Select(item);
			}
		}

		// The floor area under the two screen points, reaching up to the camera so that rays cast down from its top
		// meet the floor and what stands on it.
		private Bounds FloorBounds(Vector2 from, Vector2 to)
		{
			var a = FloorPoint(from);
			var b = FloorPoint(to);
			var top = cameras.TopdownCamera.Camera.transform.position.y;
			var bounds = new Bounds(a, Vector3.zero);
			bounds.Encapsulate(b);
			bounds.Encapsulate(new Vector3(a.x, top, a.z));
			return bounds;
		}

		private Vector3 FloorPoint(Vector2 screenPosition)
		{
			var hit = cameras.TopdownCamera.Raycast(screenPosition, Mask.Walkable);
			if (hit.transform != null)
				return hit.point;
			var ray = cameras.TopdownCamera.Camera.ScreenPointToRay(screenPosition);
			new Plane(Vector3.up, Vector3.zero).Raycast(ray, out var distance);
			return ray.GetPoint(distance);
		}
	}
}
