/*
 * Editor debugging installer whose InstallBindings binds nothing; it holds two editor-only
 * helpers. InstallControls hooks every frame so that releasing M turns the first-person
 * controller's mouse mode on and releasing N turns it off. InstallAvatar replaces a scene camera
 * with an instance of VRPlayerPrefab and drops it above the floor under the active room's center.
 * It then enables the player's behaviours and character controllers and sets its cameras to a
 * full-screen viewport.
 */
using Plugins.GalreVik.Scenes.Rooms;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.Characters.FirstPerson;
using UniRx;
using Zenject;

namespace Zen.Installer.FromAsset
{
    //Some installation snippets to instantiate stuff only within the editor, not within the shipped app (so that no manual deletion is needed anymore). 
    [CreateAssetMenu(fileName = "DebugSceneInstaller", menuName = "GoinPlaces/Installers/Debug Scene")]
    public class DebugSceneInstaller : ScriptableObjectInstaller<DebugSceneInstaller>
    {
        [Tooltip("Drag the VRPlayer.prefab here. It will be instantiated during Editor Debugging")]
        public GameObject VRPlayerPrefab;

        public override void InstallBindings()
        {
        }

        /// <summary>
        /// The Conditional attribute removes calls to this method when UNITY_EDITOR is not defined.
        /// </summary>
        [System.Diagnostics.Conditional("UNITY_EDITOR")]
        private void InstallControls()
        {
            FirstPersonController fps = GameObject.FindObjectOfType<FirstPersonController>();

            // Without a FirstPersonController, no key handlers are registered.
            if (fps == null) return; 

            //Turn on mouse mode, as it is off by default
            Observable.EveryUpdate().Where(_ => Input.GetKeyUp(KeyCode.M)).Subscribe(_ => 
            {
                fps.mouseModeActive = true; 
            });

            //Turn off mouse mode
            Observable.EveryUpdate().Where(_ => Input.GetKeyUp(KeyCode.N)).Subscribe(_ => 
            {
                fps.mouseModeActive = false;
            });
        }

        [System.Diagnostics.Conditional("UNITY_EDITOR")]
        private void InstallAvatar()
        {
            Debug.Log("Instantiate player");

            //Destroy the main camera
            Camera mainCam = GameObject.FindObjectOfType<Camera>();
            if (mainCam != null)
            {
                Debug.Log("There is already a camera - DESTROY IT");
                // Only the first camera returned by FindObjectOfType is removed, and it is removed
                // immediately, before the player prefab with its own cameras is created.
                GameObject.DestroyImmediate(mainCam.gameObject);
            }

            //Instantiate player prefab
            GameObject player = GameObject.Instantiate(VRPlayerPrefab);
            
            Room activeRoom = GameObject.FindObjectOfType<Room>();
            // Without a Room, the player stays at the prefab's position and its components are
            // left as the prefab set them.
            if (activeRoom == null)
            {
                Debug.Log("Missing Room");
                return;
            }

            RaycastHit hit;
            // Casts down from 2 units above the room center and places the player 2 units above
            // the hit. For example, a center at y=0 over a floor at y=0 puts the player at y=2.
            Physics.Raycast(activeRoom.CenterOfRoom.transform.position + (Vector3.up * 2), Vector3.down, out hit);
            player.transform.position = hit.point + (Vector3.up * 2);

            MonoBehaviour[] mbs = player.GetComponentsInChildren<MonoBehaviour>();
            Debug.Log("Enable " + mbs.Length + " MonoBehaviours");
            
            foreach (MonoBehaviour component in mbs)
            {
                component.enabled = true;
            }
            
            CharacterController[] ccs = player.GetComponentsInChildren<CharacterController>();
            Debug.Log("Enable " + ccs.Length + " CharacterController");

            foreach (CharacterController cc in ccs)
            {
                cc.enabled = true;
            }

            Camera[] cams = player.GetComponentsInChildren<Camera>();
            foreach(Camera cam in cams)
            {
                cam.rect = new Rect(0, 0, 1, 1);
            }
        }
    }
}
