/*
 * Creates items in one of two ways. It loads a prefab asynchronously by its addressable key
 * through the prefab provider, or it instantiates an item prefab that is already loaded. Both
 * paths inject dependencies through the Zenject container and then pass the item to the
 * initialization helper. A failed load is logged and returns null.
 */
using UnityEngine;
using Infrastructure.IModel;
using Zenject;
using JetBrains.Annotations;
using UnityEngine.AddressableAssets;
using Controller.Repositories.Prefabs;
using Cysharp.Threading.Tasks;

namespace Controller.Items
{
    [UsedImplicitly]
    public class ItemFactory : global::Items.IItemFactory
    {
        private readonly DiContainer container;
        private readonly IItemInitializationHelper itemInitializationHelper;
        private readonly IPrefabProvider prefabProvider;

        [Inject]
        public ItemFactory(DiContainer container, IItemInitializationHelper itemInitializationHelper, IPrefabProvider prefabProvider)
        {
            this.container = container;
            this.itemInitializationHelper = itemInitializationHelper;
            this.prefabProvider = prefabProvider;
        }

        public async UniTask<IItem> Create(IAddressableItemPrefab addressableItemPrefab)
        {
            try
            {
                // An invalid key throws InvalidKeyException, which the catch below turns into a
                // logged null result.
                GameObject prefab = await prefabProvider.LoadPrefab(addressableItemPrefab.GetAddressableKey());

                if (prefab == null)
                {
                    Debug.LogError("Failed to load prefab: null");
                    return null;
                }

                // The copy spawns at the fixed position (1000, 1000, 1000) with no rotation. It is
                // injected before its IItem is read and initialized, so injected members exist
                // when InitializeItem runs.
                GameObject gameObject = Object.Instantiate(prefab, new Vector3(1000f, 1000f, 1000f), Quaternion.identity);
                container.InjectGameObject(gameObject);
                IItem item = gameObject.GetComponent<IItem>();
                itemInitializationHelper.InitializeItem(item);
                // Only this path adjusts layers for icon use; the synchronous overload below skips
                // this step.
                item.UpdateLayersForIconUse();
                return item;
            }
            catch (InvalidKeyException e)
            {
                Debug.LogError("Failed to load prefab because key was invalid:" + e.Message + "\r\n" + e.StackTrace);
                return null;
            }
        }

        public IItem Create(IItem itemPrefab)
        {
            if (itemPrefab == null)
            {
                Debug.LogError("Failed to instantiate item: null");
                return null;
            }

            // InstantiatePrefab instantiates and injects in one call, so no separate
            // InjectGameObject is needed here.
            IItem obj = container.InstantiatePrefab(itemPrefab.GetGameObject()).GetComponent<IItem>();
            itemInitializationHelper.InitializeItem(obj);
            return obj;
        }
        
        private static readonly Vector3 OuterSpace = new(10000000000,10000000000,10000000000);

    }

}
