/*
 * Pairs an Addressables key with the GameObject loaded for it. IsLoaded only reports whether that
 * reference is set, and the string form is the key alone.
 */
using Infrastructure.IModel;
using UnityEngine;

namespace Controller.Repositories.Prefabs
{
    [System.Serializable]
    public class AddressablePrefab : IAddressablePrefab
    {
        [SerializeField] public string AddressableKey;

        public GameObject Prefab;

        public bool IsLoaded() => Prefab != null;
        public GameObject GetPrefab() => Prefab;
        public string GetAddressableKey() => AddressableKey;

        public override string ToString() => AddressableKey;
    }
}
