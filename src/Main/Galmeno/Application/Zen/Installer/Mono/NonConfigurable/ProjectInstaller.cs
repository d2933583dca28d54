/*
 * Builds the project-wide bindings that the rest of the application resolves from. InstallBindings
 * first registers the generated MessagePack resolver. It then installs the signal bus and its
 * declared signal, and binds the scene list and prefab catalog taken from an
 * AddressablesMetaLoader in the loaded scenes. After that it registers managers, systems,
 * repositories and factories, and finally sets up LineRenderer creation. Most bindings are lazy;
 * those marked NonLazy are built as soon as the container is constructed.
 */
using BoxRooms = Plugins.GalreVik.BoxImporter.BoxRooms;
using Frameworks.AddressableAssetSystem;
using Main.Galmeno.AddressableAssetSystem;
using Controller.Items;
using Zenject;
using Infrastructure.LoginAuthentication.Cryptolense;
using Infrastructure.LoginAuthentication.Identification;
using MessagePack.Resolvers;
using Plugins.Spaghetti.GalreVik.UI.Systems;
using Plugins.GalreVik.Scenes.Signals;
using Plugins.Spaghetti.GalreVik.Util.FileBrowserSystem;
using Plugins.Spaghetti.GalreVik.Util.FileSystem;
using Infrastructure.LoginAuthentication.Licensing;
using Generated;
using Plugins;
using UnityEngine;
using Manager;
using DragSelection;
using Plugins.GalreVik.BoxImporter;
using Plugins.GalreVik.Scenes;
using Plugins.GalreVik.Util.Rendering;
using Systems;
using UI.Settings;
using Systems.SceneLoading.Scenes;
using UnityEngine.SceneManagement;
using UI;
using Actions;
using Infrastructure;
using Main.Galmeno.Manager.Region;
using Model.Placement;
using System;
using Object = UnityEngine.Object;
using Systems.ScreenCapturing;
using Main.Galmeno.Application.Model.Behaviour;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using Plugins.GalreVik.Scenes.Rooms;
using Plugins.Spaghetti.GalreVik.Util.Hardware;
using Plugins.GalreVik.Cursors;
using Plugins.Spaghetti.GalreVik.UI.Loading;
using Plugins.Spaghetti.GalreVik.UI.Notifications.Tooltips;
using Model.Items;
using ECS.Systems;
using Plugins.Spaghetti.GalreVik.TinyECS.Systems;
using UI.Visualization.Lines;
using Main.Galmeno.Application.Zen.Installer.Mono.NonConfigurable;
using Main.Galmeno.Manager.BoothImporter;
using Plugins.Spaghetti.GalreVik.TinyECS;
using Systems.Persistence;
using Manager.Clipboard;
using Controller.Repositories.Prefabs;
using Frameworks.Prefabs;
using Systems.Persistence.Presets;
using Systems.Persistence.MessagePacks;
using Plugins.Spaghetti.GalreVik.UI.Systems.ScreenSystems;
using Items;
using Items.Booths;
using UI.Views;
using Welnotia;
using Behaviour;
using Presentation.View;
using JetBrains.Annotations;

namespace Main.Galmeno.Application.Zen.Installer.Mono.NonConfigurable
{
	public class ProjectInstaller : MonoInstaller<ProjectInstaller>
	{
		public override void InstallBindings ()
		{
			// Runs at install time, ahead of every binding below, so any object the container
			// builds later already sees this registration.
			MessagePackResolvers.RegisterGeneratedResolver();

			InstallSignals();
			InstallAddressables();
			InstallSingletons();
			InstallFromNewGameObject();
		}

		private void InstallSignals ()
		{
			// Installs into this same container, so the SignalBus and UnloadSceneSignal are
			// resolvable by everything bound here.
			SignalInstaller.Install(Container);
		}

		private void InstallAddressables ()
		{
			// FindObjectOfType searches the loaded scenes for an active loader; Unity's bool
			// conversion treats a missing or destroyed loader as false, and then neither binding
			// is made, so injections of AddressableSceneList or IPrefabCatalog cannot be resolved.
			var loader = FindObjectOfType<AddressablesMetaLoader>();
			if (loader)
			{
				// Bound with an id, so only injections that request "SceneRoomContextRefID"
				// receive this list.
				Container.Bind<AddressableSceneList>()
					.WithId("SceneRoomContextRefID")
					.FromInstance(loader.RoomList)
					.AsSingle();
				Container.Bind<IPrefabCatalog>()
					.FromInstance(loader.AddressableAssetCatalog)
					.AsSingle();
			}
		}

		private void InstallSingletons ()
		{
			// DeviceId is constructed here during install, not by the container, and that one
			// instance is shared.
			Container.Bind<DeviceId>().FromInstance(new DeviceId()).AsSingle();
			Container.Bind<CryptolenseApi>().AsSingle();
			Container.Bind<CryptolenseAuthenticationSystem>().AsSingle();
			// BindInterfacesAndSelfTo also binds each interface the type implements, which is how
			// Zenject's IInitializable, ITickable and IDisposable hooks reach it; NonLazy creates
			// it during container startup.
			Container.BindInterfacesAndSelfTo<UIInteractingSystem>().AsSingle().NonLazy();
			Container.BindInterfacesAndSelfTo<UIInfo>().AsSingle();
			Container.Bind<IFileBrowserSystem>().To<FileBrowserSystem>().AsSingle();
			Container.Bind<IFileSystem>().To<FileSystem>().AsSingle();
			Container.BindInterfacesAndSelfTo<License>().AsSingle().NonLazy();
			Container.BindInterfacesAndSelfTo<ChooseVariantAction>().AsSingle();
			Container.BindInterfacesAndSelfTo<InstanceManager>().AsSingle();
			Container.BindInterfacesAndSelfTo<SelectionManager>().AsSingle();
			Container.BindInterfacesAndSelfTo<GroupManager>().AsSingle();
			Container.BindInterfacesAndSelfTo<PlacementManager>().AsSingle();
			Container.BindInterfacesAndSelfTo<TransformationManager>().AsSingle();
			// These NonLazy managers exist from startup even if nothing injects them.
			Container.BindInterfacesAndSelfTo<DoUndoManager>().AsSingle().NonLazy();
			Container.BindInterfacesAndSelfTo<MeasurementManager>().AsSingle().NonLazy();
			Container.BindInterfacesAndSelfTo<WallMeasurementManager>().AsSingle().NonLazy();
			Container.BindInterfacesAndSelfTo<LabelManager>().AsSingle().NonLazy();
			Container.BindInterfacesAndSelfTo<MarqueeTool>().AsSingle();
			Container.BindInterfacesAndSelfTo<BoxImporter>().AsSingle();
			Container.BindInterfacesAndSelfTo<PresetImporter>().AsSingle();
			Container.BindInterfacesAndSelfTo<TextureUtil>().AsSingle().NonLazy();
			Container.BindInterfacesAndSelfTo<CountChecker>().AsSingle().NonLazy();
			Container.BindInterfacesAndSelfTo<DetailViewSystem>().AsSingle();
			Container.BindInterfacesAndSelfTo<SettingsViewSystem>().AsSingle();
			Container.BindInterfacesAndSelfTo<InteractionSystem>().AsSingle();
			Container.BindInterfacesAndSelfTo<IconManager>().AsSingle();
			Container.BindInterfacesAndSelfTo<RegionManager>().AsSingle();
			Container.BindInterfacesAndSelfTo<AvatarSystem>().AsSingle().NonLazy();
			Container.BindInterfacesAndSelfTo<AvatarManager>().AsSingle().NonLazy();
			Container.BindInterfacesAndSelfTo<ScreenCaptureSystem>().AsSingle();
			Container.BindInterfacesAndSelfTo<ProjectSystem>().AsSingle();
			Container.BindInterfacesAndSelfTo<RoomSystem>().AsSingle();
			Container.BindInterfacesAndSelfTo<ClipboardManager>().AsSingle();
			Container.BindInterfacesAndSelfTo<MouseWheelSystem>().AsSingle();
			Container.BindInterfacesAndSelfTo<CursorSystem>().AsSingle();
			Container.BindInterfacesAndSelfTo<PresetSystem>().AsSingle();
			Container.Bind<IItemVariantsController>().To<ItemVariantsController>().AsSingle();
			Container.BindInterfacesAndSelfTo<LifecycleManager>().AsSingle();
			Container.BindInterfacesAndSelfTo<PersistenceManager>().AsSingle();
			Container.BindInterfacesAndSelfTo<LightManager>().AsSingle();
			Container.BindInterfacesAndSelfTo<LightingSystem>().AsSingle();
			Container.BindInterfacesAndSelfTo<ScreenSystem>().AsSingle();
			Container.BindInterfacesAndSelfTo<UnsavedChangesSystem>().AsSingle();
			Container.BindInterfacesAndSelfTo<SceneSystem>().AsSingle();
			Container.BindInterfacesAndSelfTo<CreatePresetSystem>().AsSingle();
			Container.Bind<WebAPI>().AsSingle();
			Container.BindInterfacesAndSelfTo<BoothImporter>().AsSingle();
			Container.BindInterfacesAndSelfTo<BoothManager>().AsSingle();
			Container.BindInterfacesAndSelfTo<MoveSliderWallSystem>().AsSingle();
			Container.BindInterfacesAndSelfTo<ScenePresetSystem>().AsSingle();
			Container.BindInterfacesAndSelfTo<CameraSystem>().AsSingle();
			Container.BindInterfacesAndSelfTo<ViewFullscreenHelper>().AsSingle();
			Container.BindInterfacesAndSelfTo<BpInterface>().AsSingle();
			Container.BindInterfacesAndSelfTo<ExportManager>().AsSingle();
			Container.BindInterfacesAndSelfTo<SerializeTransformObjectSystem>().AsSingle();
			Container.BindInterfacesAndSelfTo<ActivePresetSystem>().AsSingle();
			Container.BindInterfacesAndSelfTo<BoxScenes>().AsSingle();
			Container.BindInterfacesAndSelfTo<ActiveEvent>().AsSingle();
			Container.BindInterfacesAndSelfTo<Project.Factory>().AsSingle();
			Container.BindInterfacesAndSelfTo<LoadingProgressSystem>().AsSingle();
			// PreInstantiatedItem.Factory.Create takes an Item, a Surface, a Vector3 position and
			// a Quaternion rotation, in that order.
			Container.BindFactory<Item, Surface, Vector3, Quaternion, PreInstantiatedItem, PreInstantiatedItem.Factory>();
			// FromFactory routes every Create call through the named ConcreteFactory, which
			// receives the GameObject argument.
			Container.BindFactory<GameObject, FollowCursor, FollowCursor.Factory>().FromFactory<FollowCursor.ConcreteFactory>();
			Container.BindFactory<GameObject, BoxRooms.BoxObject, BoxRooms.BoxObject.Factory>().FromFactory<BoxRooms.BoxObject.ConcreteFactory>();
			Container.BindFactory<Transform, Tooltip, Tooltip.Factory>().FromFactory<Tooltip.ConcreteFactory>();
			Container.BindInterfacesAndSelfTo<EntityComponentSystem>().AsSingle().NonLazy();
			// Both entity systems are bound to EntitySystem, so injecting a List<EntitySystem>
			// yields both; FromResolve reuses the single instances bound just below, and a single
			// EntitySystem field cannot be resolved because two bindings match.
			Container.Bind<EntitySystem>().To<NoopSystem>().FromResolve();
			Container.Bind<EntitySystem>().To<CountTableSeatSystem>().FromResolve();
			Container.BindInterfacesAndSelfTo<NoopSystem>().AsSingle();
			Container.BindInterfacesAndSelfTo<CountTableSeatSystem>().AsSingle();
			Container.BindFactory<string, InterfaceScene, InterfaceScene.Factory>();
			Container.BindFactory<SceneReference, LoadSceneMode, AddressableScene, AddressableScene.Factory>();
			Container.BindFactory<string, Box, BoxScene, BoxScene.Factory>();
			Container.BindInterfacesAndSelfTo<CategorySelectionController>().AsSingle();
			Container.BindInterfacesAndSelfTo<TableSeatVariantController>().AsSingle();
			// BindInterfacesTo exposes only the interfaces, so the concrete controller type itself
			// cannot be injected.
			Container.BindInterfacesTo<AvailableItemPrefabController>().AsSingle();
			Container.Bind<IPrefabProvider>().To<AddressablePrefabProvider>().AsSingle();
			Container.Bind<PrefabRepository>().AsSingle();
			Container.Bind<IItemRepository>().To<ItemRepository>().AsSingle();
			Container.Bind<IItemFactory>().To<ItemFactory>().AsSingle();
			Container.Bind<ItemManager>().AsSingle();
			Container.Bind<ItemController>().AsSingle();
			Container.Bind<IItemInitializationHelper>().To<ItemInitializationHelper>().AsSingle();
			// The true argument lets the hierarchy search include inactive objects; the binding is
			// also copied into every subcontainer.
			Container.BindInterfacesTo<SelectItemPrefabView>().FromComponentInHierarchy(true).AsSingle().CopyIntoAllSubContainers();
		}

		private void InstallFromNewGameObject ()
		{
			// AsTransient calls LineRendererFactory on every resolve, so each injection gets its
			// own LineRenderer; the pool below uses the same factory for the instances it creates.
			Container.Bind<LineRenderer>().FromFactory<LineRendererFactory>()
				.AsTransient();
			Container.BindMemoryPool<LineRenderer, LineRendererPool>()
				.FromFactory<LineRendererFactory>();
		}
	}


	/// <summary>
	/// Installed by the static Install call in ProjectInstaller, which runs InstallBindings on the
	/// container passed in.
	/// </summary>
	[UsedImplicitly]
	public class SignalInstaller : Installer<SignalInstaller>
	{
		public override void InstallBindings ()
		{
            // The SignalBus is installed first so this container has a bus for the signal declared
            // next.
            SignalBusInstaller.Install(Container);
			Container.DeclareSignal<UnloadSceneSignal>();
		}
	}
}
