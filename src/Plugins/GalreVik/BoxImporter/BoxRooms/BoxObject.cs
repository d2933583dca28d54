/*
 * Marks a placed object and holds the scale its cutout takes. A Zenject placeholder factory
 * creates instances, and the concrete factory instantiates the prefab through the container so the
 * new BoxObject gets its dependencies injected.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;
using Zenject;

namespace Plugins.GalreVik.BoxImporter.BoxRooms
{
    public class BoxObject : MonoBehaviour
    {
        [FormerlySerializedAs("scaleCutoutDummy")]
        public Vector3 ScaleCutoutDummy;

        [UsedImplicitly]
        public class Factory : PlaceholderFactory<GameObject, BoxObject>
        {
        }

        [UsedImplicitly]
        public class ConcreteFactory : IFactory<GameObject, BoxObject>
        {
            readonly DiContainer container;

            [Inject]
            ConcreteFactory(DiContainer c)
            {
                container = c;
            }

            public BoxObject Create(GameObject prefab)
            {
                return container.InstantiatePrefabForComponent<BoxObject>(prefab);
            }
        }

        public override string ToString()
        {
            return name ?? "";
        }
    }
}
