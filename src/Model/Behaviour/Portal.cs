using Systems;
using UnityEngine;

namespace Model.Behaviour
{
    /// <summary>
    /// A portal item: the avatar walking into it travels to the room or project it names (URLToLoad; empty: a room of
    /// this project, chosen as selectedScene) and comes back to its respawn point.
    /// </summary>
    public class Portal : MonoBehaviour
    {
        public string selectedScene;
        public string URLToLoad;
        public int boxRoomPrefabID;
        public Camera portalCamera;
        public Transform respawn;
        public Transform source;
        public GameObject visual;

        private void OnTriggerEnter(Collider other)
        {
            if (other.CompareTag("Player") && PortalController.Instance != null)
            {
                PortalController.Instance.PortalEntered(URLToLoad, this);
            }
        }
    }
}
