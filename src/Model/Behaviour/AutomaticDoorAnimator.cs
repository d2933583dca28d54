/*
 * Opens the door when a Player-tagged collider enters the trigger and closes it when one leaves.
 */
using UnityEngine;

namespace Model.Behaviour {
	public class AutomaticDoorAnimator : DoorAnimator {
		private void OnTriggerEnter(Collider other) {
			if (other.CompareTag("Player") && !isOpen) {
				OpenClose();
			}
		}

		private void OnTriggerExit(Collider other) {
			if (other.CompareTag("Player") && isOpen) {
				OpenClose();
			}
		}
	}
}
