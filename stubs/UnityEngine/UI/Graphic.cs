// Stand-in for UnityEngine.UI.Graphic, MaskableGraphic, Image, RawImage and Text: the drawn UI elements keep
// their colour, raycast target flag and content (sprite, text); nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract partial class Graphic : UIBehaviour
	{
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] bool m_RaycastTarget = true;

		public virtual Color color { get => m_Color; set { m_Color = value; SetVerticesDirty(); } }
		public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
		public Canvas canvas => GetComponentInParent<Canvas>();
		public RectTransform rectTransform => transform as RectTransform;
		public int depth { get { int d = 0; for (var t = transform.parent; t != null; t = t.parent) d++; return d; } }

		public virtual void SetAllDirty() { SetLayoutDirty(); SetVerticesDirty(); SetMaterialDirty(); }
		public virtual void SetLayoutDirty() { }
		public virtual void SetVerticesDirty() { }
		public virtual void SetMaterialDirty() { }
		public virtual void Rebuild(CanvasUpdate update) { }
	}

	public enum CanvasUpdate { Prelayout = 0, Layout = 1, PostLayout = 2, PreRender = 3, LatePreRender = 4, MaxUpdateValue = 5 }

	public abstract class MaskableGraphic : Graphic
	{
	}

	public partial class Image : MaskableGraphic
	{
		public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }

		[SerializeField] Type m_Type = Type.Simple;

		public Type type { get => m_Type; set => m_Type = value; }

		protected Image() { }
	}

	public partial class RawImage : MaskableGraphic
	{
		protected RawImage() { }
	}

	public partial class Text : MaskableGraphic
	{
		[SerializeField] string m_Text = "";

		public virtual string text { get => m_Text; set { m_Text = value ?? ""; SetVerticesDirty(); } }
		public int fontSize { get; set; } = 14;
		public float lineSpacing { get; set; } = 1f;

		protected Text() { }

		public override string ToString() => base.ToString() + " \"" + m_Text + "\"";
	}
}
