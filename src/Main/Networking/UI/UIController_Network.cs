/*
 * Drives a network lobby panel with avatar selection buttons, connected and disconnected panels, a
 * username label and a join step.
 */
using Plugins.Spaghetti.GalreVik.UI.Notifications;
using Plugins.GalreVik.Scenes;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using TMPro;

namespace Main.Networking.UI
{
    public class UIController_Network : MonoBehaviour
    {
        [SerializeField]
        private Button joinRoomButton;
        [SerializeField]
        private GameObject loadingInfoTab;
        [SerializeField]
        private GameObject ConnectedGO;
        [SerializeField]
        private GameObject DisconnectedGO;
        private AvatarManager                 avatarManager;
        private SceneSystem                   sceneSystem;
        private NotificationSystem            notificationSystem;
        [SerializeField]
        private AvatarCreationSelector        avatarSelector;
        [SerializeField]
        private Button                        nextCharOptionButton;
        [SerializeField]
        private Button                        lastCharOptionButton;
        [SerializeField]
        private TMP_Text                      text;
        
        [Inject]
        public void Inject(SceneSystem sceneSystem, NotificationSystem notificationSystem, AvatarManager avatarManager)
        {
            this.avatarManager = avatarManager;
            this.notificationSystem = notificationSystem;
            this.sceneSystem = sceneSystem;
        }

        private void Awake()
        {
            // Each click moves the selector first and then copies its CurrentIndex to the avatar
            // manager, so the manager gets the index just shown. AddTo ties the subscription to
            // this object's lifetime. The manager is only used inside the click handlers, so
            // injection only has to finish before the first click.
            nextCharOptionButton.OnClickAsObservable().Subscribe(_ =>
            {
                avatarSelector.ChangeToNextCharacter();
                avatarManager.CharacterIndex = avatarSelector.CurrentIndex;
            }).AddTo(this);
            lastCharOptionButton.OnClickAsObservable().Subscribe(_ =>
            {
                avatarSelector.ChangeToLastCharacter();
                avatarManager.CharacterIndex = avatarSelector.CurrentIndex;
            }).AddTo(this);
        }

        /// <summary>
        /// Exactly one of the two panels is active after each call.
        /// </summary>
        private void SwitchConnectionStatusUI(bool isConnected) {
            if(isConnected) {
                ConnectedGO.SetActive(true);
                DisconnectedGO.SetActive(false);
            } else {
                ConnectedGO.SetActive(false);
                DisconnectedGO.SetActive(true);
            }
        }

        private void OnUsernameChange(string name) {
            // A null or empty name, or an unassigned label, keeps the previous text.
            if(!string.IsNullOrEmpty(name) && (text != null)) {
                text.text = name;
            }
        }

        private void JoinRoom() {
            Debug.Log("user pressed join button");
            // The button is disabled to block a second press; nothing here turns it back on. The
            // local loading tab and the notification loading page are shown together.
            joinRoomButton.interactable = false;
            loadingInfoTab.gameObject.SetActive(true);

            notificationSystem.ShowLoadingPage();
        }
    }
}
