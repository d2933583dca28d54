#if UNITY_EDITOR || LOG
#define DEBUG_SCENESYSTEM
#endif


using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Infrastructure.ReactiveBindings;
using JetBrains.Annotations;
using Main.Galmeno.AddressableAssetSystem;
using Plugins.Spaghetti.GalreVik.UI.Loading;
using Plugins.Spaghetti.GalreVik.UI.Notifications;
using Plugins.GalreVik.Scenes.Rooms;
using Plugins.GalreVik.Scenes.Signals;
using Kamgam.SettingsGenerator;
using Manager;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using Object = UnityEngine.Object;
using Notifications = Plugins.Spaghetti.GalreVik.UI.Notifications.Configuration.Notifications.Notifications;

namespace Plugins.GalreVik.Scenes {
    /// <summary>
    /// Scene System provides functionality to load and unload scenes.
    /// </summary>
    public class SceneSystem : Reactor {
        private AddressableSceneList sceneList;

        public IRoomScene CurrentScene => currentScene.Value;

        private readonly ReactiveProperty<IRoomScene> currentScene = new ReactiveProperty<IRoomScene>(null);
        readonly ReactiveProperty<List<IRoomScene>> availableScenes = new ReactiveProperty<List<IRoomScene>>(new List<IRoomScene>());
        public IObservable<IRoomScene> OnSceneChanged => currentScene.AsObservable();
        public bool HasScene => currentScene.HasValue && currentScene.Value != null;
        public IObservable<List<IRoomScene>> OnAvailableScenesChanged => availableScenes.AsObservable();
        public List<IRoomScene> AvailableScenes => availableScenes.Value;

        Subject<bool> loadAvatarCreationUI = new Subject<bool>();
        public IObservable<bool> OnAvatarCreationLoad => loadAvatarCreationUI.AsObservable();
        
        readonly SignalBus signals;
        private readonly AddressableSceneList addressableSceneList;
        private readonly NotificationSystem notificationSystem;
        private readonly LoadingProgressSystem loadingSystem;
        private readonly AddressableScene.Factory addressableSceneFactory;
        readonly ReactiveProperty<List<AddressableScene>> addressableScenes = new ReactiveProperty<List<AddressableScene>>(new List<AddressableScene>());
        public IObservable<List<AddressableScene>> OnAddressableScenesChanged => addressableScenes.AsObservable();
        public List<AddressableScene> AddressableScenes => addressableScenes.Value;
        private readonly BoxScenes boxScenes;
        private readonly RoomSystem roomSystem;
        private readonly LabelManager labelManager;
        private readonly MeasurementManager measurementManager;
        public ReactiveProperty<bool> OnReloadMainInterfaceScene = new ReactiveProperty<bool>(false);

        public SceneSystem()
        {
        }

        [Inject]
        [UsedImplicitly]
        public SceneSystem(
            SignalBus signals,
            [Inject(Id = "SceneRoomContextRefID")] AddressableSceneList addressableSceneList, 
            NotificationSystem notificationSystem,
            LoadingProgressSystem loadingSystem,
            AddressableScene.Factory addressableSceneFactory,
            BoxScenes boxScenes,
            RoomSystem roomSystem,
            LabelManager labelManager,
            MeasurementManager measurementManager
            ) {
            this.signals = signals;
            this.addressableSceneList = addressableSceneList;
            this.notificationSystem = notificationSystem;
            this.loadingSystem = loadingSystem;
            this.addressableSceneFactory = addressableSceneFactory;
            this.boxScenes = boxScenes;
            this.roomSystem = roomSystem;
            this.labelManager = labelManager;
            this.measurementManager = measurementManager;
            LoadAddressableSceneList(addressableSceneList);
            Bind();
        }

        public void UnloadAvatarCreationScene()
        {
            if (SceneManager.GetAllScenes().Contains(SceneManager.GetSceneByName("AvatarCreation")))
            {
                SceneManager.UnloadScene(SceneManager.GetSceneByName("AvatarCreation"));
            }
        }

        private void LoadAddressableSceneList(AddressableSceneList sceneList)
        {
            this.sceneList = sceneList;

            if (this.sceneList == null || !this.sceneList.ScenesReference.Any()) {
                Log("Beware: Failed to get any fixed scenes!");
                notificationSystem.CreateDialog(Notifications.IO.FailedToLoadAsset);
                return;
            }

            for (var index = 0; index < this.sceneList.ScenesReference.Length; index++) {
                var s = this.sceneList.ScenesReference[index];
                var scen = addressableSceneFactory.Create(s, LoadSceneMode.Additive);
                AddressableScenes.Add(scen);
            }
            
            Log("CHANGING SCENES");
            addressableScenes.SetValueAndForceNotify(AddressableScenes);
            
        }

        public void LoadAvatarCreation()
        {
            Log("Should load avatar creation.");
            loadAvatarCreationUI.OnNext(true);
        }

        private void Bind()
        {
            Bind(boxScenes.OnScenesChanged()).Call(RefreshAvailableScenes);
            Bind(OnAddressableScenesChanged).Call(RefreshAvailableScenes);
        }

        private void RefreshAvailableScenes()
        {
            var fixedScenes = addressableScenes.Value;
            var customScenes = boxScenes.Scenes.Values;
            var scenes = fixedScenes.Concat(customScenes.Cast<IRoomScene>()).ToList();

            foreach (var s in scenes) {
                Log(">" + s.GetDisplayName());
            }
            
            SetAvailableScenes(scenes);
        }

        public void SetAvailableScenes(List<IRoomScene> scenes)
        {
            Log("CHANGING AVAILABLE SCENES");
            availableScenes.SetValueAndForceNotify(scenes);
            foreach (var scene in scenes) {
                Log("set available scene: " + scene.GetDisplayName());
            }
        }

        public IObservable<Scene> LoadScene(IRoomScene s, bool checkSceneAlreadyLoaded = true)
        {
            // start load progress dialog here
            if (!HasScene) {
                LightmapSettings.lightmaps = null;
                notificationSystem.ShowLoadingPage();
                return LoadWithoutUnload(s);
            }
            else if (s == null) {
                if (CurrentScene == null) {
                    Log("Request no scene. Already has no scene.");
                    return Observable.Empty<Scene>();
                }
            } else if (checkSceneAlreadyLoaded && s.Equals(CurrentScene)) {
                Log("Requested " + s.GetDisplayName() + ". Already loaded.");
                return Observable.Empty<Scene>();
            }
            LightmapSettings.lightmaps = null;
            notificationSystem.ShowLoadingPage();
            Log("Reloading MainInterface UI with scene " + (s != null ? s.GetDisplayName() : ""));
            OnReloadMainInterfaceScene.SetValueAndForceNotify(true);
            Log("Unload, then load:" + (s != null ? s.GetDisplayName() + "," + s.GetIdentifier() : "") );
            var res = UnloadScene().DoOnCompleted(()=> {}).LastOrDefault().SelectMany(unit => LoadWithoutUnload(s)).Share();
            res.Subscribe();
            return res;
        }


        private IObservable<Scene> LoadWithoutUnload(IRoomScene s)
        {
            if (s == null) {
                Log("Scene was null.");
                return Observable.Empty<Scene>();
            }
            signals.Fire(new UnloadSceneSignal(s));

            Log("LoadWithoutUnload:" + (s != null ? s.GetDisplayName() + "," + s.GetIdentifier() : ""));
            
            if (s is ILoadableScene loadableScene) {
                Log("is a loadable scene");
                var indicator = loadableScene.LoadScene().Share();
                indicator.DoOnCompleted(() => SetCurrentScene(s)).Subscribe();
                return indicator;
            }
            SetCurrentScene(s);
            return Observable.Empty<Scene>();
        }

        public IObservable<AsyncOperation> UnloadScene()
        {
            labelManager.DestroyAllLabels();
            measurementManager.DestroyAllLines();
            if (!HasScene) {
                Log("Unload Scene. Skipped as no scene was loaded.");
                return Observable.Empty<AsyncOperation>();
            }
            
            signals.Fire(new UnloadSceneSignal(CurrentScene));
            
            if (CurrentScene is BoxScene box) {
                box.DestroyRoom();
            }

            if (CurrentScene is ILoadableScene loaded) {
                Log("Unload ILoadableScene. SetCurrentScene to null OnComplete" + CurrentScene.GetDisplayName());
                var indicator = loaded.UnloadScene().Share();
                indicator.DoOnCompleted(() => SetCurrentScene(null)).Subscribe();
                return indicator;
            }

            Log("Scene is not ILoadable, there is no unity scene, but just a root game object. Destroy the Root Object.");
            if (roomSystem.Room != null) {
                Object.Destroy(roomSystem.Room);
            }
            
            
            SetCurrentScene(null);
            return Observable.Empty<AsyncOperation>();
        }

        private void SetCurrentScene(IRoomScene s)
        {
            notificationSystem.HideLoadingPage();
            if (s == null) {
                Log("Warning. Scene was null!");
                currentScene.SetValueAndForceNotify(s);
                roomSystem.ClearRoom();
                return;
            }

            Log("Set Scene to " + (s != null ? s.GetDisplayName() + "," + s.GetIdentifier() : "") );
            currentScene.SetValueAndForceNotify(s);
            if (s is ILoadableScene loaded) {
                SceneManager.SetActiveScene(loaded.GetScene());
            }

            var roomToSet = s.GetRoom();
            
            Log(roomToSet + " was the room that was found");
            if (roomToSet != null) {
                Log("setting room");
                roomSystem.SetRoom(roomToSet);
            }

            Log("room was set: " + roomSystem.HasRoom);
            
            LightProbes.Tetrahedralize();
            Log("Updating light probes for new scene...");
            SettingsInitializer.Instance.Provider.Load();
        }

        [Conditional("DEBUG_SCENESYSTEM")]
        static void Log(string msg)
        {
            
        }
    }
}
