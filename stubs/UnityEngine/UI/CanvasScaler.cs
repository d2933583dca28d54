// Stand-in for UnityEngine.UI.CanvasScaler and GraphicRaycaster: the scaler keeps its settings; the raycaster
// reports the UI objects of its canvas under the pointer by the event system's pointer rule (see EventSystem).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(Canvas))]
	public class CanvasScaler : UIBehaviour
	{
		public float scaleFactor { get; set; } = 1f;
		public float referencePixelsPerUnit { get; set; } = 100f;

		protected CanvasScaler() { }
	}

	[RequireComponent(typeof(Canvas))]
	public class GraphicRaycaster : BaseRaycaster
	{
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
