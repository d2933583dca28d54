using Frameworks.Prefabs;
using Main.Galmeno.AddressableAssetSystem;
using UnityEngine;

namespace Frameworks.AddressableAssetSystem
{
    /// <summary>
    /// Holds the room list and the item catalog that ProjectInstaller binds; the scene's references fill them.
    /// </summary>
    public class AddressablesMetaLoader : MonoBehaviour
    {
        public AddressableSceneList RoomList;
        public SerializedAdressableAssetCatalog AddressableAssetCatalog;
    }
}
