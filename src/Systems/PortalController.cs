/*
 * Moves the user between rooms through portals and back again. PortalEntered records a
 * PortalOrigin for the way back, may load another project file, and collects the presets that fit
 * the target. It then either offers those presets in a dialog dropdown or loads the scene at once.
 * PortalLeft loads the origin project and scene again. Loads go through LoadScene, which
 * subscribes this object so that OnCompleted applies the chosen preset and then either teleports
 * the avatar or shows the exit button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Controller.Items;
using Cysharp.Threading.Tasks;
using Infrastructure.IModel;
using Items;
using Manager;
using Model.Behaviour;
using Plugins.GalreVik.Scenes;
using Plugins.Spaghetti.GalreVik.UI.Notifications;
using Systems.Persistence;
using Systems.Persistence.MessagePacks;
using Systems.Persistence.Presets;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace Systems
{
    public class PortalController : MonoBehaviour, IObserver<Scene>
    {
        /// <summary>
        /// When true, PortalLeft reloads the origin project file, and LoadSceneAndSetPreset picks
        /// the scene named by the preset's RoomName.
        /// </summary>
        private bool loadFromURL = true;
        
        private static PortalController instance;
        public static PortalController Instance => instance;
        

        public PortalOrigin Origin;
        
        /// <summary>
        /// Indices into boxrooms whose preview rooms already exist; an index's position in this
        /// list is used as its child index under this transform.
        /// </summary>
        List<int> instantiatedBoxroomIndices = new List<int>();
        List<Preset> curPresets = new List<Preset>();
        private Preset selectedPreset;

        private SceneSystem sceneSystem;
        private NotificationSystem notificationSystem;
        private PresetSystem presetSystem;
        private PersistenceManager persistenceManager;
        private ProjectSystem projectSystem;
        private AvatarSystem avatarSystem;
        private ItemController itemController;
        private IItemRepository itemRepository;
        public List<Infrastructure.IModel.IAddressableItemPrefab> boxrooms;
        public Portal curPortal;
        /// <summary>
        /// Set false on entering and true on leaving. SetPreset reads it after the load to choose
        /// between teleporting to the origin respawn point and showing the exit button.
        /// </summary>
        private bool isInPortal;


        [Inject]
        public void Inject(
            NotificationSystem notificationSystem,
            PresetSystem presetSystem,
            SceneSystem sceneSystem,
            PersistenceManager persistenceManager,
            ProjectSystem projectSystem,
            AvatarSystem avatarSystem,
            ItemController itemController,
            IItemRepository itemRepository
            )
        {
            this.notificationSystem = notificationSystem;
            this.presetSystem = presetSystem;
            this.sceneSystem = sceneSystem;
            this.persistenceManager = persistenceManager;
            this.projectSystem = projectSystem;
            this.avatarSystem = avatarSystem;
            this.itemController = itemController;
            this.itemRepository = itemRepository;
            // The dialog's buttons and dropdown are reached through RegisteredDialogUISystem, so
            // they are wired only once the dialog system announces its registration.
            notificationSystem.OnDialogSysRegistered.Subscribe(_ => OnDialogSystemRegistered());

            // Keeps only item prefabs whose variant group is named "Vorschau"; their order fixes
            // the indices that SwapBoxroom takes.
            boxrooms = itemRepository.GetAllItemPrefabs().Where(i => i.GetVariantGroup().GetGroupName() == "Vorschau").ToList();
        }

        object OnDialogSystemRegistered()
        {
            notificationSystem.RegisteredDialogUISystem?.ExitPortalButton.OnClickAsObservable().Subscribe(_ => ExitPortal());
            notificationSystem.RegisteredDialogUISystem?.PortalLayout.GetComponentInChildren<TMPro.TMP_Dropdown>().onValueChanged.AsObservable()
                .Subscribe(i => OnLayoutDropdownChanged(i));
            notificationSystem.RegisteredDialogUISystem?.PortalLayoutOKButton.OnClickAsObservable()
                .Subscribe(_ => LoadSceneAndSetPreset(sceneSystem.AvailableScenes.FirstOrDefault(s => GetRoomName(s) == curPortal.selectedScene), selectedPreset));
            
            return null;
        }

        private void Awake()
        {
            instance = this;
        }

        private void OnLayoutDropdownChanged(int i)
        {
            // ElementAt throws if i lies outside curPresets, so the dropdown options must be
            // rebuilt whenever curPresets changes, as PortalEntered does.
            selectedPreset = curPresets.ElementAt(i);
        }

        void ExitPortal()
        {
            PortalLeft();
            notificationSystem.RegisteredDialogUISystem?.SetExitPortalButtonActive(false);
        }
        
        /// <summary>
        /// Creates the preview room for boxrooms[index] once and reuses it afterwards. Its render
        /// texture becomes both the portal mesh's main texture and the portal camera's target. The
        /// portal's source becomes the room's portal transform. Expects curPortal to be set and
        /// index to be valid in boxrooms.
        /// </summary>
        public async UniTask SwapBoxroom(int index)
        {
            var boxRoomPrefab = boxrooms[index];
            RenderTexture renderTexture = null;
            var previewItem = await TryInstantiatePreviewRoom(index, boxRoomPrefab);
            curPortal.boxRoomPrefabID = previewItem.GetUniqueId();
            renderTexture = (previewItem as Main.Galmeno.Application.Model.Behaviour.Item).GetComponentInChildren<PreviewRoom>().renderTexture;
            curPortal.visual.GetComponentInChildren<MeshRenderer>().material.mainTexture = renderTexture;
            curPortal.source = (previewItem as Main.Galmeno.Application.Model.Behaviour.Item).GetComponentInChildren<PreviewRoom>().portalTransform;
            curPortal.portalCamera = curPortal.GetComponentInChildren<Camera>();
            curPortal.portalCamera.targetTexture = renderTexture;
            RenderTexture.active = renderTexture;
        }
        
        private async Task<IItem> TryInstantiatePreviewRoom(int index, Infrastructure.IModel.IAddressableItemPrefab boxRoomPrefab)
        {
            IItem previewItem = null;
            // First request for this index: load and instantiate the prefab, move it to its
            // PreviewRoom spawn point, parent it under this transform, then record the index.
            if (instantiatedBoxroomIndices.IndexOf(index) < 0)
            {
                var prefab = await itemController.GetPrefab(boxRoomPrefab.GetUniqueId());
                previewItem = await itemController.Instantiate(prefab.GetGameObject().GetComponentInChildren<Main.Galmeno.Application.Model.Behaviour.Item>().ID);
                (previewItem as Main.Galmeno.Application.Model.Behaviour.Item).transform.position = (previewItem as Main.Galmeno.Application.Model.Behaviour.Item).GetComponentInChildren<PreviewRoom>().spawnPoint;
                (previewItem as Main.Galmeno.Application.Model.Behaviour.Item).transform.parent = transform;
                instantiatedBoxroomIndices.Add(index);
            }
            else
            {
                // Each new room is appended as the next child, in the same order as
                // instantiatedBoxroomIndices. For example, indices [3, 0] mean that index 0 lives
                // at child 1, and any other child added to this transform would shift that
                // mapping.
                previewItem = transform.GetChild(instantiatedBoxroomIndices.IndexOf(index)).GetComponentInChildren<Main.Galmeno.Application.Model.Behaviour.Item>();
            }
            
            return previewItem;
        }
        void LoadScene(IRoomScene scene, Preset preset)
        {
            selectedPreset = preset;
            var loadedScene = sceneSystem.LoadScene(scene, true);
            // Subscribing is what later triggers OnCompleted and so SetPreset, which reads the
            // selectedPreset set just above.
            Subscribe(loadedScene);
        }

        void LoadSceneAndSetPreset(IRoomScene sceneToLoad, Preset preset)
        {
            notificationSystem.RegisteredDialogUISystem?.SetPortalLayoutActive(false);
            // When a project file was loaded, a scene whose name exactly equals the preset's
            // RoomName replaces the requested one. If no scene matches, the requested scene is
            // kept.
            if(loadFromURL && preset != null)
            {
                foreach (IRoomScene scene in sceneSystem.AvailableScenes)
                {
                    if (GetRoomName(scene) == preset.RoomName)
                    {
                        sceneToLoad = scene;
                        break;
                    }
                }
            }
            LoadScene(sceneToLoad, preset);
        }

        public void OnCompleted()
        {
            SetPreset();
        }

        void SetPreset()
        {
            if(selectedPreset != null)
            {
                presetSystem.SetActive(selectedPreset);
                persistenceManager.LoadPreset(presetSystem.ActivePreset);
            }

            // isInPortal is true only after PortalLeft. Returning therefore places the avatar at
            // the recorded respawn point, while arriving at a portal target offers the exit button
            // instead.
            if(isInPortal)
            {
                avatarSystem.TeleportAvatar(Origin.respawnPoint);
            }
            else
            {
                notificationSystem.RegisteredDialogUISystem?.SetExitPortalButtonActive(true);
            }
        }

        public void OnError(Exception error)
        {
        }

        public void OnNext(Scene value)
        {
        }

        public virtual void Subscribe(IObservable<Scene> scene) => scene.Subscribe(this);

        /// <summary>
        /// A non-empty urlToLoad loads that project file and offers all its presets, labelled "room
        /// - name". Otherwise the presets of the portal's selected scene are offered by name alone.
        /// With more than one option, the layout dialog opens and waits for its OK button. With
        /// zero or one option, the scene loads at once with the first preset or with none.
        /// </summary>
        public void PortalEntered(string urlToLoad, Portal portal = null)
        {
            isInPortal = false;
            if (!String.IsNullOrEmpty(urlToLoad))
            {
                var curScene = sceneSystem.CurrentScene;
                Origin = new PortalOrigin 
                {
                    projectURL = projectSystem.Project.ProjectFilePath,
                    sceneName = GetRoomName(curScene),
                    presetName = presetSystem.ActivePreset == null ? "" : presetSystem.ActivePresetName,
                    respawnPoint = portal != null ? portal.respawn.position : Vector3.zero
                };
                
                // PortalLeft reloads a project file only if the current project had a file path.
                loadFromURL = !String.IsNullOrEmpty(Origin.projectURL);

                projectSystem.LoadProjectFile(urlToLoad, false, false);
                
                curPresets = presetSystem.PresetsAsDictionary().Values.ToList();

                if(curPresets.Count > 0)
                {
                    selectedPreset = curPresets.First();
                }
                else
                {
                    selectedPreset = null;
                }

                if(notificationSystem.RegisteredDialogUISystem != null)
                {
                    notificationSystem.RegisteredDialogUISystem.PortalLayout.GetComponentInChildren<TMPro.TMP_Dropdown>().options =
                        curPresets.Select(p => new TMPro.TMP_Dropdown.OptionData(p.RoomName + " - " + p.Name)).ToList();
                }
            }
            else
            {
                loadFromURL = false;
                var curScene = sceneSystem.CurrentScene;
                Origin = new PortalOrigin
                {
                    projectURL = "",
                    sceneName = GetRoomName(curScene),
                    presetName = presetSystem.ActivePreset == null ? "" : presetSystem.ActivePresetName,
                    respawnPoint = portal != null ? portal.respawn.position : Vector3.zero
                };
                var portalScene = sceneSystem.AvailableScenes.FirstOrDefault(s => GetRoomName(s) == portal.selectedScene);

                curPresets = GetPresetsOfScene(portalScene);
                
                if(curPresets.Count > 0)
                {
                    selectedPreset = curPresets.First();
                }
                else
                {
                    selectedPreset = null;
                }

                if(notificationSystem.RegisteredDialogUISystem != null)
                {
                    notificationSystem.RegisteredDialogUISystem.PortalLayout.GetComponentInChildren<TMPro.TMP_Dropdown>().options =
                        curPresets.Select(p => new TMPro.TMP_Dropdown.OptionData(p.Name)).ToList();
                }
            }

            if(notificationSystem.RegisteredDialogUISystem != null && notificationSystem.RegisteredDialogUISystem.PortalLayout.GetComponentInChildren<TMPro.TMP_Dropdown>().options.Count > 1)
            {
                    notificationSystem.RegisteredDialogUISystem.SetPortalLayoutActive(true);
                    avatarSystem.DisableMouseMode();
            }
            else
            {
                LoadSceneAndSetPreset(sceneSystem.AvailableScenes.FirstOrDefault(s => GetRoomName(s) == portal?.selectedScene), selectedPreset);
            }
        }

        /// <summary>
        /// Reloads the origin project file when one was recorded. It then loads the origin scene
        /// with the preset named Origin.presetName, or with no preset if none has that name.
        /// Setting isInPortal first makes SetPreset teleport the avatar back.
        /// </summary>
        public void PortalLeft()
        {
            isInPortal = true;
            // load scene
            if(loadFromURL) {
                projectSystem.LoadProjectFile(Origin.projectURL, false, false);
            }
            LoadSceneAndSetPreset(sceneSystem.AvailableScenes.FirstOrDefault(s => GetRoomName(s) == Origin.sceneName), presetSystem.PresetsAsDictionary().Values.FirstOrDefault(p => p.Name == Origin.presetName));
        }
        
        /// <summary>
        /// An AddressableScene is named by its scene reference; every other scene is cast to
        /// BoxScene and named by its box file name.
        /// </summary>
        public static string GetRoomName(IRoomScene scene)
        {
            if(scene is AddressableScene)
            {
                return (scene as AddressableScene).SceneReference.SceneName;
            }

            return (scene as BoxScene).Box.FileName;
        }

        /// <summary>
        /// Matches a preset's RoomName against the scene name ignoring case, so "Loft" matches a
        /// scene named "loft".
        /// </summary>
        List<Preset> GetPresetsOfScene(IRoomScene scene)
        {
            List<Preset> presetsOfScene = new List<Preset>();
            string sceneName = GetRoomName(scene);
            foreach(Preset p in presetSystem.PresetsAsDictionary().Values)
            {
                if(p.RoomName.ToLower() == sceneName.ToLower())
                {
                    presetsOfScene.Add(p);
                }
            }

            return presetsOfScene;
        }
    }
}
