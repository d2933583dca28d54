using Infrastructure.Layers;
using Manager;
using UnityEngine;
using Zenject;

namespace Plugins.GalreVik.Cursors
{
    /// <summary>
    /// Keeps an object (the placement gizmo) on the placeable surface under the mouse in the top view, frame by frame,
    /// until the object is destroyed.
    /// </summary>
    public class FollowCursor : MonoBehaviour
    {
        private CameraSystem cameraSystem;

        [Inject]
        public void Inject(CameraSystem cameraSys)
        {
            cameraSystem = cameraSys;
        }

        private void Update()
        {
            var hit = cameraSystem.TopdownCamera.Raycast(Input.mousePosition, Mask.Placeable);
            if (hit.transform != null)
            {
                transform.position = hit.point;
            }
        }

        public class Factory : PlaceholderFactory<GameObject, FollowCursor>
        {
        }

        public class ConcreteFactory : IFactory<GameObject, FollowCursor>
        {
            private readonly DiContainer container;

            public ConcreteFactory(DiContainer container)
            {
                this.container = container;
            }

            public FollowCursor Create(GameObject target) => container.InstantiateComponent<FollowCursor>(target);
        }
    }
}
