using UnityEngine;

namespace DragSelection.Rx.Events
{
	/// <summary>Marks ground the avatar may not be teleported onto.</summary>
	public class ProhibitTeleport : MonoBehaviour
	{
	}
}
