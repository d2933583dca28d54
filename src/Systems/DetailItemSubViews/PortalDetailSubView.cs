/*
 * Connects the portal editing widgets to the portal on the currently shown item. UpdateVisibility
 * makes that portal PortalController's curPortal, fills the URL field and fills both dropdowns in
 * the order of their source lists. The widget callbacks bound in Bind then write user edits back
 * through that shared curPortal or through PortalController. A dropdown index is mapped back to
 * its boxroom or scene by list position.
 */
using Cysharp.Threading.Tasks;
using Main.Galmeno.Application.Model.Behaviour;
using Model.Behaviour;
using Plugins.GalreVik.Scenes;
using System.Linq;
using TMPro;
using UniRx;
using Zenject;

namespace Systems.DetailItemSubViews
{
    public class PortalDetailSubView : DetailItemSubView
    {
        public TMP_InputField RoomURLInputField;
        public TMP_Text SceneLabel;
        public TMP_Dropdown SceneDropdown;
        public TMP_Dropdown BoxroomDropdown;

        private SceneSystem sceneSystem;

        [Inject]
        private void Inject(SceneSystem sceneSystem)
        {
            this.sceneSystem = sceneSystem;
        }

        public override bool CheckVisibility<T>(Item _item)
        {
            return base.CheckVisibility<Portal>(_item);
        }

        public override void Bind()
        {
            // The chosen index goes straight to PortalController.SwapBoxroom, so the option order
            // built in UpdateVisibility must match PortalController.Instance.boxrooms.
            BoxroomDropdown.onValueChanged.AsObservable().Subscribe(async i => await SwapBoxroom(i));
            RoomURLInputField.onValueChanged.AsObservable().Subscribe((OnRoomURLInputFieldChanged));
            SceneDropdown.onValueChanged.AsObservable().Subscribe(SwapScene);
        }

        public override void UpdateVisibility(Item _item, System.Collections.Generic.List<Item> previewItems)
        {
            base.UpdateVisibility(_item, previewItems);
            var portal = item.GetComponentInChildren<Portal>();

            // curPortal is set before the text below, because assigning TMP_InputField.text raises
            // onValueChanged and OnRoomURLInputFieldChanged writes into curPortal.
            PortalController.Instance.curPortal = portal;

            RoomURLInputField.text = portal.URLToLoad;

            BoxroomDropdown.options = PortalController.Instance.boxrooms.Select(r => new TMP_Dropdown.OptionData(r.GetVariantName())).ToList();

            // Options follow the order of sceneSystem.AvailableScenes, which lets SwapScene index
            // that list directly. A scene that is not an AddressableScene is read as a BoxScene.
            SceneDropdown.options = sceneSystem.AvailableScenes.Select(s => new TMP_Dropdown.OptionData(
                s is AddressableScene ? (s as AddressableScene).SceneReference.DisplayName : (s as BoxScene).Box.FileName)).ToList();

        }

        private async UniTask SwapBoxroom(int index)
        {
            await PortalController.Instance.SwapBoxroom(index);
        }
        private void SwapScene(int i)
        {
            // The stored value is the room name from PortalController.GetRoomName, not the
            // dropdown's display text.
            string sceneName = PortalController.GetRoomName(sceneSystem.AvailableScenes[i]);
            PortalController.Instance.curPortal.selectedScene = sceneName;
        }

        void OnRoomURLInputFieldChanged(string text)
        {
            // The check skips the write when curPortal is null, for example before any portal has
            // been shown.
            if (PortalController.Instance.curPortal != null)
            {
                PortalController.Instance.curPortal.URLToLoad = text;
            }

            // The scene picker appears only while the URL is empty: "" shows it, and any other
            // text hides it.
            SetSceneDropdownVisibility(text == "");
        }

        void SetSceneDropdownVisibility(bool visible)
        {
            SceneLabel.gameObject.SetActive(visible);
            SceneDropdown.gameObject.SetActive(visible);
        }
    }
}
