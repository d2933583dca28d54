using UnityEngine;

namespace Model.Behaviour {
	// A door that opens and closes: it sets its Animator's "Open" parameter, or swings by 90° around its y axis when it has no Animator.
	public class DoorAnimator : MonoBehaviour {
		protected bool isOpen;

		public bool IsOpen => isOpen;

		public void OpenClose() {
			isOpen = !isOpen;
			var animator = GetComponentInChildren<Animator>();
			if (animator != null) {
				animator.SetBool("Open", isOpen);
			} else {
				transform.Rotate(0f, isOpen ? 90f : -90f, 0f);
			}
		}
	}
}
