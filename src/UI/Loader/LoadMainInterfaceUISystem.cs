/*
 * Moves the application from its start state into the full interface and loads projects from a
 * URL. Injection caches the systems, activates both camera objects, enables only the avatar
 * camera, and subscribes to SceneSystem so that a reload signal with initialisation done, or a
 * change to any scene other than avatar creation, calls LoadAllUI. The subscribers check
 * FullUILoaded, so they trigger it once. LoadAllUI unloads avatar creation, loads the other
 * interface scenes together, enables both cameras and, when all loads finish, toggles the canvas
 * for a frame. LoadProjectFromURL downloads, deserializes and hands a Project to ProjectSystem.
 */
#define DEBUG_LOADMAININTERFACEUISYSTEM

using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using Infrastructure.ReactiveBindings.UI;
using JetBrains.Annotations;
using Manager;
using Plugins.GalreVik.Scenes;
using Plugins.Spaghetti.GalreVik.UI.Notifications;
using Plugins.Spaghetti.GalreVik.Util.Serialization;
using Systems.Persistence;
using Systems.Persistence.MessagePacks;
using Systems.SceneLoading.Scenes;
using UI.Cameras;
using UniRx;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using Zenject;
using Observable = UniRx.Observable;

namespace UI.Loader
{
    public class LoadMainInterfaceUISystem : Presenter
    {
        public string sceneID;

        private SceneSystem sceneSystem;
        private CameraSystem cameraSystem;
        private NotificationSystem notificationSystem;
        private PersistenceManager persistenceManager;
        private ProjectSystem projectSystem;
        private LightManager lightManager;
        private UIInfo uiInfo;

        /// <summary>
        /// Set by LoadAllUI and LoadDetailView; once true, both scene subscriptions stop calling
        /// LoadAllUI.
        /// </summary>
        public bool FullUILoaded;
        /// <summary>
        /// Invoked with each deserialized project after ProjectSystem has loaded it.
        /// </summary>
        public Action<Project> projectLoaded;
        public string ProjectToLoadInEditor;


        [Inject, UsedImplicitly]
        void Inject(SceneSystem sm, UIInfo uiInfo, FirstPersonController fpsController, TopdownCamera topDownCamera,
            CameraSystem cameraSystem,
            NotificationSystem notificationSystem, PersistenceManager persistenceManager,
            ProjectSystem projectSystem, LightManager lightManager)
        {
            this.sceneSystem = sm;
            this.uiInfo = uiInfo;
            this.cameraSystem = cameraSystem;
            this.notificationSystem = notificationSystem;
            this.persistenceManager = persistenceManager;
            this.projectSystem = projectSystem;
            this.lightManager = lightManager;

            // These two are only activated here, not stored.
            fpsController.gameObject.SetActive(true);
            topDownCamera.gameObject.SetActive(true);

            sm.OnReloadMainInterfaceScene.Subscribe(initDone =>
            {
                if (initDone && !FullUILoaded)
                {
                    LoadAllUI();
                    
                }
            });
            sm.OnSceneChanged.Subscribe(UIActivationIfNeeded);
            
            sm.OnAvatarCreationLoad.Subscribe(_ =>
            {
                LoadAvatarCreation();
            });

            // Until LoadAllUI runs, only the avatar camera renders.
            cameraSystem.AvatarCamera.SetEnabled(true);
            cameraSystem.TopdownCamera.SetEnabled(false);
        }

        void Start()
        {
        }

        public async void LoadMeetDigital()
        {
            string defaultAlvavo = Application.dataPath + "/default.alvavo";
            Log("trying to load default alvavo file at: " + defaultAlvavo);
            // Passes the local data path with an empty token, so no Authorization header is sent.
            await LoadProjectFromURL(defaultAlvavo, "", true);
            Log("SCENE loaded");

            // Checks once per frame until ActivePresetLoaded holds a non-null value.
            while (persistenceManager.ActivePresetLoaded.Value == null)
            {
                Log("PRESET loading...");
                await Observable.NextFrame();
            }

            Log("PRESET loaded");

            Log("Finished loading Meet Digital. User should now be connected to the room and visible.");
        }

        /// <summary>
        /// Returns false on an HTTP, network or deserialization error and true otherwise. It needs
        /// a WebGLViewerUISystem on this same object, whose loading screen is shown first.
        /// </summary>
        public async UniTask<bool> LoadProjectFromURL(string URL, string token, bool onlyLoadProject)
        {
            (GetComponent<WebGLViewerUISystem>().loadingScreen)
                .gameObject.SetActive(true);

            Log($"Begin to load: {URL} with webrequest");
            UnityWebRequest uwr = UnityWebRequest.Get(URL);
            using (uwr)
            {
                if (!string.IsNullOrEmpty(token))
                {
                    uwr.SetRequestHeader("Authorization", $"Bearer {token}");
                }

                await uwr.SendWebRequest();
                {
                    Log(
                        $"Response for:{URL}\r\n" +
                        $"responseCode:{uwr.responseCode}\r\n" +
                        $"method:{uwr.method}\r\n" +
                        $"isDone:{uwr.isDone}\r\n");

                    // On either request error the loading page is hidden through
                    // NotificationSystem before false is returned.
                    if (uwr.isHttpError)
                    {
                        notificationSystem.HideLoadingPage();
                        Debug.LogError($"HTTP Error during WebRequest: {uwr.error} for: {URL}");
                        return false;
                    }
                    else if (uwr.isNetworkError)
                    {
                        notificationSystem.HideLoadingPage();
                        Debug.LogError($"Network Error during WebRequest: {uwr.error}");
                        return false;
                    }
                    else
                    {
                        var data = uwr.downloadHandler.data;
                        try
                        {
                            Log("Trying to deserialize now...");

                            // Any exception from deserializing, from ProjectSystem.LoadProject or
                            // from projectLoaded handlers lands in the catch and yields false.
                            Project project = Serializer.Deserialize<Project>(data);
                            Log($"Succeeded to deserialize:{project}");
                            // The source URL is recorded on the project before it is handed on.
                            project.ProjectFilePath = URL;
                            projectSystem.LoadProject(project, false);
                            projectLoaded?.Invoke(project);

                            if (onlyLoadProject)
                                return true;
                        }
                        catch (Exception e)
                        {
                            Log("Failed to deserialize project sent from browser :" + e.Message);
                            return false;
                        }
                    }
                }
            }

            // Reached only when onlyLoadProject is false, with the same true result.
            return true;
        }

        private void UIActivationIfNeeded(IRoomScene scene)
        {
            // Null scenes are ignored, and nothing happens once the UI is loaded.
            if (scene == null || FullUILoaded)
            {
                return;
            }

            Log("comparing " + scene.GetDisplayName() + " to " + uiInfo.AvatarCreation.SceneName);
            // Plain string comparison of display names; any scene not named like avatar creation
            // triggers the full UI.
            if (!scene.GetDisplayName().Equals(uiInfo.AvatarCreation.SceneName))
            {
                LoadAllUI();
            }
        }

        public async void LoadAvatarCreation()
        {
            Log("Got call to load AvatarCreation, but script define for ALVAVO_NETWORK was not set.");
        }

        public void LoadAllUI()
        {
            if (sceneSystem == null)
            {
                Log("[LoadMainInterfaceUISystem] Not loading UI. SceneSystem was null.");
                return;
            }

            Log("[LoadMainInterfaceUISystem] Unloading AvatarCreation scene if loaded.");
            sceneSystem.UnloadAvatarCreationScene();
            Log("[LoadMainInterfaceUISystem] Load MainInterface.UI");

            // Keeps every UIInfo scene except MainInterface and AvatarCreation; if All yields
            // MainInterface, AvatarCreation and DetailView, only DetailView remains.
            var interfaceScenes = uiInfo.All().Where(scene => !scene.Equals(uiInfo.MainInterface)).ToList();
            interfaceScenes.Remove(uiInfo.AvatarCreation);

            // Scenes load together and ForceUpdateUI runs only after every load completes, while
            // the camera and flag changes below take effect at once.
            Bind(Observable.WhenAll(
                    interfaceScenes.Select(scene => scene.LoadScene())
                ))
                .OnComplete(ForceUpdateUI);

            cameraSystem.TopdownCamera.SetEnabled(true);
            cameraSystem.AvatarCamera.SetEnabled(true);

            FullUILoaded = true;
        }

        /// <summary>
        /// Same sequence as LoadAllUI, but it loads only scenes equal to DetailView and leaves the
        /// cameras alone. It still sets FullUILoaded, which stops the scene subscriptions from
        /// loading the rest.
        /// </summary>
        public void LoadDetailView()
        {
            if (sceneSystem == null)
            {
                Log("[LoadMainInterfaceUISystem] Not loading UI. SceneSystem was null.");
                return;
            }

            Log("[LoadMainInterfaceUISystem] Unloading AvatarCreation scene if loaded.");
            sceneSystem.UnloadAvatarCreationScene();
            Log("[LoadMainInterfaceUISystem] Load MainInterface.UI");

            var interfaceScenes = uiInfo.All().Where(scene => scene.Equals(uiInfo.DetailView)).ToList();
            interfaceScenes.Remove(uiInfo.AvatarCreation);

            Bind(Observable.WhenAll(
                    interfaceScenes.Select(scene => scene.LoadScene())
                ))
                .OnComplete(ForceUpdateUI);

            FullUILoaded = true;
        }

        void SetLastLoadedSceneActive(Scene scene)
        {
            // Makes the given scene Unity's active scene, where new objects are created.
            SceneManager.SetActiveScene(scene);
        }

        /// <summary>
        /// Toggles canvas scaler and canvas on and off to force unity to re-render the UI components on screen.
        /// </summary>
        async void ForceUpdateUI()
        {
            Log("Force Update UI");
            // Expects both Canvas and CanvasScaler on this same object.
            CanvasScaler cs = gameObject.GetComponent<CanvasScaler>();
            Canvas c = gameObject.GetComponent<Canvas>();

            //this fixes items not rendering properly - this forces the canvas to update
            c.enabled = false;
            cs.enabled = false;
            // Both stay disabled for exactly one frame before coming back on.
            await Observable.NextFrame();
            c.enabled = true;
            cs.enabled = true;
        }


        /// <summary>
        /// Call sites compile in only while this symbol is defined, as the directive at the top of
        /// this file does; the body itself does nothing.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG_LOADMAININTERFACEUISYSTEM")]
        private static void Log(string msg)
        {
        }
    }
}
