// Stand-in for UnityEngine.Canvas and UnityEngine.CanvasGroup: a canvas keeps its render settings (nothing is
// drawn); a canvas group's alpha, interactable and blocksRaycasts apply to the UI below it (Selectable asks
// for interactable, the event system's raycast for blocksRaycasts).
using System;

namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

	[RequireComponent(typeof(RectTransform))]
	public sealed partial class Canvas : Behaviour
	{
		public static event Action willRenderCanvases;

		public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;
		public float scaleFactor { get; set; } = 1f;
		public float referencePixelsPerUnit { get; set; } = 100f;
		public int sortingOrder { get; set; }
		public int sortingLayerID { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int targetDisplay { get; set; }
		public Rect pixelRect => new Rect(0f, 0f, 1920f, 1080f);

		public static void ForceUpdateCanvases() => willRenderCanvases?.Invoke();
	}

	public sealed class CanvasGroup : Behaviour
	{
		float groupAlpha = 1f;

		public float alpha { get => groupAlpha; set => groupAlpha = Mathf.Clamp01(value); }
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
		public bool ignoreParentGroups { get; set; }

		// Whether the groups above (and on) the transform let its UI be used, as Selectable.IsInteractable asks.
		internal static bool AllowsInteraction(Transform t)
		{
			for (; t != null; t = t.parent)
				foreach (var g in t.GetComponents<CanvasGroup>())
				{
					if (!g.enabled)
						continue;
					if (!g.interactable)
						return false;
					if (g.ignoreParentGroups)
						return true;
				}
			return true;
		}
	}
}
