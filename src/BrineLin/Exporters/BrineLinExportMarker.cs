using UnityEngine;

namespace BrineLin.Exporters
{
	// Marks a measurement line as part of the plan that the plan export draws.
	public class BrineLinExportMarker : MonoBehaviour
	{
	}
}
