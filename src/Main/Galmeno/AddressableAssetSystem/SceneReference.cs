/*
 * ScriptableObject asset, creatable from the editor menu, that stores string identifiers for one
 * scene.
 */
using UnityEngine;

namespace Main.Galmeno.AddressableAssetSystem
{
    [CreateAssetMenu(fileName = "AddressableAssetsData/Settings/SceneReference.asset", menuName = "GalreVik/Addressables/Scene Reference")]
    public class SceneReference : ScriptableObject
    {
        public string Key;
        public string DisplayName;
        public string SceneName;
        public string Uuid;
        public string OldRoomId;

        public override string ToString()
        {
            // Comma-joined as Uuid, DisplayName, SceneName; Key and OldRoomId are omitted, and
            // null fields print as empty.
            return $"{Uuid},{DisplayName},{SceneName}";
        }
    }
}
