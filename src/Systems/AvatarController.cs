using UniRx;
using UnityEngine;
using Zenject;

namespace Systems
{
    // Another avatar in the room: known to the AvatarManager while it exists; highlighted while the crosshair is on it.
    public class AvatarController : MonoBehaviour
    {
        public readonly ReactiveProperty<bool> IsHighlighted = new ReactiveProperty<bool>(false);

        private AvatarManager avatarManager;

        [Inject]
        private void Inject(AvatarManager manager)
        {
            avatarManager = manager;
            avatarManager.RegisterAvatar(this);
        }

        private void OnDestroy()
        {
            avatarManager?.DeregisterAvatar(this);
        }
    }
}
