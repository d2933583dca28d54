using Model.Behaviour;
using Systems;
using UnityEngine;
using Zenject;

namespace Plugins.Spaghetti.GalreVik.Util.NewInput
{
    // An object the avatar uses with the E key: it is the InteractionSystem's current one while the player stands in
    // its trigger; its interaction opens or closes its door.
    public class Interactable : MonoBehaviour
    {
        private InteractionSystem interactionSystem;

        [Inject]
        private void Inject(InteractionSystem system)
        {
            interactionSystem = system;
            interactionSystem.Interactables.Add(this);
        }

        private void OnDestroy()
        {
            interactionSystem?.Interactables.Remove(this);
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.CompareTag("Player")) interactionSystem.SetInteractableObject(this);
        }

        private void OnTriggerExit(Collider other)
        {
            if (other.CompareTag("Player") && interactionSystem.GetInteractableObject() == this) interactionSystem.SetInteractableObject(null);
        }

        public void StartInteraction()
        {
            var door = GetComponentInChildren<DoorAnimator>();
            if (door != null) door.OpenClose();
        }
    }
}
