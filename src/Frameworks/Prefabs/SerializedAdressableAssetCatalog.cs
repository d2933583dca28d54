/*
 * A ScriptableObject asset that acts as a prefab catalog by merging two serialized arrays into one
 * list of addressable prefab entries, which callers can read whole or as their address keys.
 */
using System.Collections.Generic;
using System.Linq;
using Controller.Repositories.Prefabs;
using UnityEngine;

namespace Frameworks.Prefabs
{
    [CreateAssetMenu(fileName = "AddressableAssetCatalog", menuName = "GalreVik/Addressables/Catalog")]
    public class SerializedAdressableAssetCatalog : ScriptableObject, IPrefabCatalog
    {
        /// <inheritdoc />
        public AddressablePrefab[] Catalog
        {
            // Builds a new array on every read, plain entries first and then item entries,
            // skipping either array when it is null; 2 plain and 3 item entries give 5.
            get
            {
                var l = new List<AddressablePrefab>();
                if (AddressablePrefabCatalog != null)
                {
                    l.AddRange(AddressablePrefabCatalog);
                }

                if (AddressableItemPrefabCatalog != null)
                {
                    l.AddRange(AddressableItemPrefabCatalog);
                }

                return l.ToArray();
            }
        }

        /// <inheritdoc />
        public IList<AddressablePrefab> GetAvailablePrefabs()
        {
            return Catalog;
        }

        /// <inheritdoc />
        public IList<string> GetAvailableKeys()
        {
            // Gives one key per entry in Catalog order and keeps duplicates.
            return Catalog.Select(c => c.AddressableKey).ToList();
        }
        
        [SerializeField]
        [Tooltip("Updated via Update Catalog")]
        public AddressablePrefab[] AddressablePrefabCatalog = new AddressablePrefab[0];
        [SerializeField]
        public AddressableItemPrefab[] AddressableItemPrefabCatalog = new AddressableItemPrefab[0];
    }
}
