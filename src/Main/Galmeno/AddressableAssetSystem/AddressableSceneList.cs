/*
 * Editor-creatable ScriptableObject asset holding an array of SceneReference assets, with no logic
 * of its own.
 */
using UnityEngine;

namespace Main.Galmeno.AddressableAssetSystem
{
    [CreateAssetMenu(fileName = "AddressableAssetsData/Settings/AddressableRoomList.asset", menuName = "GalreVik/Addressables/Room List")]
    public class AddressableSceneList : ScriptableObject
    {
        public SceneReference[] ScenesReference;
    }
}
