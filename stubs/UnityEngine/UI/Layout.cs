// Stand-in for UnityEngine.UI's VerticalLayoutGroup, the one layout component the project uses (as the parent of
// the items it lists): it keeps its children; nothing is laid out.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class VerticalLayoutGroup : UIBehaviour
	{
		protected VerticalLayoutGroup() { }
	}
}
