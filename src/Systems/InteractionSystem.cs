/*
 * Starts the interaction of the object last registered through SetInteractableObject when the E
 * key is released. The interaction runs only while the avatar is within 3 units of that object. A
 * press from farther away clears the registration instead, so later presses do nothing until
 * something registers again.
 */
using System.Collections.Generic;
using Model.Behaviour;
using UnityEngine;
using UniRx;
using Zenject;
using Plugins.Spaghetti.GalreVik.Util.NewInput;
using Plugins.Spaghetti.GalreVik.Util.SmartKeys;

namespace Systems
{
    public class InteractionSystem : ITickable
    {
        private readonly AvatarSystem avatarSystem;

        public HashSet<Interactable> Interactables = new HashSet<Interactable>();
        private Interactable currInteractable = null;

        [Inject]
        public InteractionSystem(AvatarSystem avatarSys)
        {
            avatarSystem = avatarSys;
        }

        public void Tick()
        {
            // GetKeyUp is true only on the frame the key is released, so holding E fires once.
            if (Input.GetKeyUp(KeyCode.E) && currInteractable != null)
            {
                if (SafetyCheckPlayerRange(currInteractable.transform))
                {
                    currInteractable.StartInteraction();
                }
                else
                {
                    currInteractable = null;
                }
            }
        }

         private bool SafetyCheckPlayerRange(Transform target)
        {
            // The limit is inclusive, so a distance of 3.0 passes, 2.5 passes, and 3.2 fails.
            return Vector3.Distance(target.position, avatarSystem.Avatar.transform.position) <= 3f;
        }

        public void SetInteractableObject(Interactable currInteractableExt)
        {
            currInteractable = currInteractableExt;
        }

        public Interactable GetInteractableObject()
        {
            return currInteractable;
        }
    }
}
