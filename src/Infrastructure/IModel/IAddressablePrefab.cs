/*
 * Minimal contract for a prefab that is loaded by an addressable key.
 */
using UnityEngine;

namespace Infrastructure.IModel
{
    public interface IAddressablePrefab
    {
        public bool IsLoaded();
        public GameObject GetPrefab();
        public string GetAddressableKey();
    }
}
