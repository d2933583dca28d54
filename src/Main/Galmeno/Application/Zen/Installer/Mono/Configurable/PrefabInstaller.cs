/*
 * A Zenject installer asset that binds the scene's prefab-based services. InstallBindings loads
 * the item and box-object prefabs from Resources first, because the FromInstance bindings capture
 * whichever collection the fields hold at binding time. It then binds the event system, the
 * cameras and the avatar, chosen per platform, and derives the VR, avatar and UI cameras from the
 * avatar's children. It also binds the lights, the fade cube, a list-item factory and the prefab
 * database. Most singletons are created lazily on first resolve; the event system and the light
 * clones are created at install time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Behaviour;
using Main.Galmeno.Application.Model.Behaviour;
using Plugins.GalreVik.BoxImporter.BoxRooms;
using Plugins.Spaghetti.GalreVik.Util.Fading;
using Plugins.Spaghetti.GalreVik.Util.Info;
using PrefabDB;
using UI.Cameras;
using UI.Export;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityStandardAssets.Characters.FirstPerson;
using Zenject;
using Plugins.Spaghetti.GalreVik.Cameras;

namespace Main.Galmeno.Application.Zen.Installer.Mono.Configurable {
    [CreateAssetMenu(fileName = "PrefabInstaller",
                     menuName = "GoinPlaces/Installers/Prefabs")]
    public class PrefabInstaller : ScriptableObjectInstaller<PrefabInstaller> {
        [Tooltip("Drag the Prefab used for the player here, it will be " +
                "instantiated to provide a player to a scene")]
        public FirstPersonController AvatarPrefab;

        [Tooltip("Drag the WebGl Prefab used for the player here, it will be " +
                "instantiated to provide a player to a scene")]
        public FirstPersonController AvatarPrefabWebGl;

        [Tooltip("Drag the WebGl Prefab used for the player here, it will be " +
                "instantiated to provide a player to a scene")]
        public GameObject TooltipCursorPrefab;

        [Tooltip("Drag the FadeToBlackCubePrefab gameobject here " +
                "to fade in/out")]
        public FadeToBlackCube FadeToBlackCubePrefab;

        [Tooltip("Drag the sun prefabs lighting from the project folder here. " +
                "They will be passed to the LightingSystem and instantiated")]
        public Light[] RealtimeLights;

        public EventSystem EventSystemPrefab;

        public TopdownCamera TopdownCameraPrefab;
        public PreviewCamera PreviewCameraPrefab;

        [SerializeField]
        [Tooltip("Drag the Article.prefab here")]
        private BpArticleListItemUI BPArticleListItemPrefab;

        public GameObject SittingPeoplePrefab;

        /// <summary>
        /// Starts as an empty list so the field is never null; LoadResources replaces it.
        /// </summary>
        private IEnumerable<Item> itemPrefabsFromResources =
            new List<Item>();

        private IEnumerable<BoxObject> boxObjectPrefabsFromResources =
            new List<BoxObject>();

        /// <inheritdoc />
        public override void InstallBindings() {
            LoadResources();
            InstallPrefabs();
            InstallSingletons();
        }

        private void LoadResources() {
            // Returns the Item components found on every prefab under that Resources path, or an
            // empty array if there are none.
            itemPrefabsFromResources =
                    Resources.
                            LoadAll<Item>(
                                "Prefabs/Objekte");
            boxObjectPrefabsFromResources =
                    Resources.
                            LoadAll<BoxObject>(
                                "Prefabs/BoxObjects");
        }

        private void InstallPrefabs() {
            // NonLazy instantiates the event system during installation, whereas the AsSingle
            // bindings below create their prefab on first resolve.
            Container
                    .Bind<EventSystem>()
                    .FromComponentInNewPrefab(EventSystemPrefab)
                    .WithGameObjectName("Event System")
                    .AsSingle()
                    .NonLazy();

            // UnderTransformGroup parents the new camera under a root object named "Cameras".
            Container
                    .Bind<TopdownCamera>()
                    .FromComponentInNewPrefab(TopdownCameraPrefab)
                    .WithGameObjectName("Topdown Camera")
                    .UnderTransformGroup("Cameras")
                    .AsSingle();

            Container
                    .Bind<PreviewCamera>()
                    .FromComponentInNewPrefab(PreviewCameraPrefab)
                    .WithGameObjectName("Preview Camera")
                    .UnderTransformGroup("Cameras")
                    .AsSingle();

            // Consumers must inject with the id "ItemPrefabsID" to receive this collection; the
            // box objects below are bound without an id.
            Container.
                    Bind<IEnumerable<Item>>().
                    WithId("ItemPrefabsID").
                    FromInstance(itemPrefabsFromResources).
                    AsSingle();
            Container.
                    Bind<IEnumerable<BoxObject>>().
                    FromInstance(boxObjectPrefabsFromResources).
                    AsSingle();

            // The lights are instantiated immediately rather than on resolve, and
            // DontDestroyOnLoad keeps the clones alive across scene loads.
            var realtimeLightsClone =
                    RealtimeLights
                            .Select(UnityEngine.Object.Instantiate)
                            .ToList();
            Container.
                    Bind<IEnumerable<Light>>().
                    WithId("RealtimeLights").
                    FromInstance(realtimeLightsClone).
                    AsSingle();
            foreach (var light in realtimeLightsClone)
                UnityEngine.Object.DontDestroyOnLoad(light);

            if (Info.CurrentPlatform == Platform.WebGL) {
                Container
                        .Bind<FirstPersonController>()
                        .FromComponentInNewPrefab(AvatarPrefabWebGl)
                        .WithGameObjectName("Avatar")
                        .AsSingle();
            } else {
                Container
                        .Bind<FirstPersonController>()
                        .FromComponentInNewPrefab(AvatarPrefab)
                        .WithGameObjectName("Avatar")
                        .AsSingle();
            }

            // Both cameras are looked up among the avatar's children, so resolving either of them
            // also creates the avatar if it does not exist yet.
            Container
                    .Bind<VRCamera>()
                    .FromResolveGetter<FirstPersonController>(
                            (FirstPersonController fps) =>
                                fps.GetComponentInChildren<VRCamera>());
            Container
                    .Bind<AvatarCamera>()
                    .FromResolveGetter<FirstPersonController>(
                            (FirstPersonController fps) =>
                                fps.GetComponentInChildren<AvatarCamera>());

            // On WebGL the UI camera is the avatar camera's Camera; on other platforms it is the
            // VR camera's.
            if (Info.CurrentPlatform == Platform.WebGL) {
                Container.Bind<Camera>().
                        WithId("UICamera").
                        FromResolveGetter((AvatarCamera avatarCamera) =>
                                avatarCamera.GetComponent<Camera>());
            } else {
                Container.Bind<Camera>().
                        WithId("UICamera").
                        FromResolveGetter((VRCamera vrCamera) =>
                                vrCamera.GetComponent<Camera>());
            }

            // AsTransient gives every resolve a new fade cube instance.
            Container
                    .Bind<FadeToBlackCube>()
                    .WithId("FadeToBlackCube")
                    .FromComponentInNewPrefab(FadeToBlackCubePrefab)
                    .WithGameObjectName("FadeToBlackCube")
                    .AsTransient();

            // Each Create call on the factory instantiates a new copy of the article prefab.
            Container.BindFactory<BpArticleListItemUI,
                        BpArticleListItemUI.Factory>().
                    FromComponentInNewPrefab(
                            BPArticleListItemPrefab);

            // The prefab asset itself is bound, not an instance, so whoever resolves it does the
            // instantiating.
            Container
                    .Bind<GameObject>()
                    .WithId("SittingPeoplePrefabID")
                    .FromInstance(SittingPeoplePrefab)
                    .AsSingle();
        }

        /// <summary>
        /// Both are constructed by the container, which injects their dependencies.
        /// </summary>
        private void InstallSingletons() {
            Container.Bind<PrefabDatabase>().AsSingle();
            Container.Bind<PrefabDatabase.AllPrefabQuery>().AsSingle();
        }

        [Conditional("DEBUG_PREFABINSTALLER")]
        private static void Log(string msg) {
        }
    }
}
