// Stand-in for UnityEngine.UI.CanvasScaler and GraphicRaycaster: the scaler keeps its settings; the raycaster
// reports the UI objects of its canvas under the pointer by the event system's pointer rule (see EventSystem).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(Canvas))]
	public class CanvasScaler : UIBehaviour
	{
		public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
		public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }
		public enum Unit { Centimeters, Millimeters, Inches, Points, Picas }

		public ScaleMode uiScaleMode { get; set; } = ScaleMode.ConstantPixelSize;
		public float scaleFactor { get; set; } = 1f;
		public float referencePixelsPerUnit { get; set; } = 100f;
		public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
		public ScreenMatchMode screenMatchMode { get; set; } = ScreenMatchMode.MatchWidthOrHeight;
		public float matchWidthOrHeight { get; set; }
		public Unit physicalUnit { get; set; } = Unit.Points;
		public float fallbackScreenDPI { get; set; } = 96f;
		public float defaultSpriteDPI { get; set; } = 96f;
		public float dynamicPixelsPerUnit { get; set; } = 1f;

		protected CanvasScaler() { }
	}

	[RequireComponent(typeof(Canvas))]
	public class GraphicRaycaster : BaseRaycaster
	{
		public enum BlockingObjects { None = 0, TwoD = 1, ThreeD = 2, All = 3 }

		public bool ignoreReversedGraphics { get; set; } = true;
		public BlockingObjects blockingObjects { get; set; } = BlockingObjects.None;

		protected GraphicRaycaster() { }

		public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
		{
			var target = EventSystem.PointerOver;
			if (target == null || !target.transform.IsChildOf(transform))
				return;
			var found = new List<RaycastResult>();
			EventSystem.Collect(target.transform, transform, eventData.position, found);
			foreach (var r in found)
			{
				var hit = r;
				hit.module = this;
				hit.index = resultAppendList.Count;
				resultAppendList.Add(hit);
			}
		}
	}
}
