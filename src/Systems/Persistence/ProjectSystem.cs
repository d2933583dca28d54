/*
 * Keeps the current Project in a reactive property and pushes its presets, boxes and event into
 * the preset, box and event systems whenever a project is set. It creates, saves, opens and
 * imports project files through the file browser, and reads and writes them with Serializer. On
 * WebGL it offers a Base64 download instead of writing a file. Most user-facing entry points
 * return early unless the injected license is the full version. After a load, it can open the
 * first available scene that matches a preset's room and then apply that preset. Tick maps the
 * open-project and new-project hotkeys to these flows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Infrastructure.LoginAuthentication.Licensing;
using JetBrains.Annotations;
using Plugins.GalreVik.BoxImporter;
using Plugins.GalreVik.Scenes;
using Plugins.Spaghetti.GalreVik.UI.Notifications;
using Plugins.Spaghetti.GalreVik.UI.Notifications.Configuration;
using Plugins.Spaghetti.GalreVik.Util;
using Plugins.Spaghetti.GalreVik.Util.Attributes;
using Plugins.Spaghetti.GalreVik.Util.CodeContracts;
using Plugins.Spaghetti.GalreVik.Util.FileBrowserSystem;
using Plugins.Spaghetti.GalreVik.Util.FileExtensions;
using Plugins.Spaghetti.GalreVik.Util.FileSystem;
using Plugins.Spaghetti.GalreVik.Util.Info;
using Plugins.Spaghetti.GalreVik.Util.Serialization;
using Plugins.Spaghetti.GalreVik.Util.SmartKeys;
using Systems.Persistence.MessagePacks;
using Systems.Persistence.Presets;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Web;
using Zenject;
using Notifications = Plugins.Spaghetti.GalreVik.UI.Notifications.Configuration.Notifications.Notifications;

namespace Systems.Persistence
{
	/// <summary>
	/// This system is in charge of saving and loading the project. This includes knowing about all presets and saving them in one file
	/// or saving them in multiple files.
	/// When you save a preset, this triggers a save of the current project and writes the presets to disk.
	/// When you load a project, this reads all presets that belong to this project. Some handling may be required when you load duplicate presets.
	/// </summary>
	[HotkeyListener]
	public class ProjectSystem : ITickable
	{
		public readonly string ProjectsFolderName = "projects";
		/// <summary>
		/// Set by TryCreateProjectsFolder when the default folder is writable; otherwise it stays
		/// null until TrySetProjectFolder adopts the directory of a project file that is read or
		/// written.
		/// </summary>
		public string ProjectsFolder;
		/// <summary>
		/// Used when the user creates a new project.
		/// </summary>
		public const string DefaultNameNewProject = "project";

		/// <summary>
		/// PlayerPrefs key under which the directory of the last loaded or saved project is stored.
		/// </summary>
		public string LastOpenedProjectLocationKey = "LastOpenedProjectLocation";

		private const string CreateProjectFileBrowserTitle = "Neues Projekt anlegen";
		private const string SaveProjectFileBrowserTitle = "Speicherort wählen";
		private const string LoadProjectFileBrowserTitle = "Projektdatei wählen";

		public Action OnFirstPresetLoaded;

		/// <summary>
		/// Set by LoadProjectFile. While it is true, the next Save asks for a new location instead
		/// of overwriting the loaded file, and choosing a path clears it.
		/// </summary>
		private bool ProjectLoadedPerCommandLine;

		private readonly NotificationSystem notificationSystem;
		private readonly IFileBrowserSystem fileBrowser;
		private readonly UnsavedChangesSystem unsavedChangesSystem;
		private readonly Project.Factory projectFactory;
		private readonly IFileSystem fileSystem;
		private readonly PresetSystem presetSystem;
		private readonly BoxScenes boxScenes;
		private readonly ActiveEvent activeEvent;
		private readonly SceneSystem sceneSystem;
		private readonly ScenePresetSystem scenePresetSystem;
		/// <summary>
		/// Assigned from outside; LoadFirstSceneWithPreset uses it to apply the preset once a scene
		/// has loaded.
		/// </summary>
		public Manager.PersistenceManager PersistenceManager;
		/// <summary>
		/// Filled in by method injection after the constructor has run, so it is null until Inject
		/// is called.
		/// </summary>
		private License license;

		public IObservable<Project> OnProjectChanged()
		{
			return project.AsObservable();
		}

		public Project Project => project.Value;

		/// <summary>
		/// Stores the dependencies and then tries to create the default projects folder, so
		/// ProjectsFolder is usually known before any file browser opens.
		/// </summary>
		[Inject]
		public ProjectSystem(
			NotificationSystem notificationSys
		  , IFileBrowserSystem fileBrowserSys
		  , UnsavedChangesSystem unsavedChangesSys
		  , Project.Factory projectFac
		  , IFileSystem fileSys
		  , PresetSystem presetSystem
		  , ActiveEvent activeEvent
		  , BoxScenes boxes
		  , SceneSystem sceneSystem
		  , ScenePresetSystem  scenePresetSystem
		)
		{
			this.activeEvent = activeEvent;
			this.sceneSystem = sceneSystem;
			notificationSystem = notificationSys;
			fileBrowser = fileBrowserSys;
			unsavedChangesSystem = unsavedChangesSys;
			projectFactory = projectFac;
			fileSystem = fileSys;
			this.presetSystem = presetSystem;
			boxScenes = boxes;
			this.scenePresetSystem = scenePresetSystem;
			TryCreateProjectsFolder();
		}

		/// <summary>
		/// A separate injection method, so the license arrives after construction rather than as a
		/// constructor argument.
		/// </summary>
		[Inject]
		public void Inject(License license)
		{
			this.license = license;
		}

		private void TryCreateProjectsFolder()
		{
			// The projects folder is "projects" under the file system's default writable
			// directory. If either step fails, only an error is logged.
			string documentsFolder = fileSystem.GetDefaultWriteableDirectory();
			if (string.IsNullOrEmpty(documentsFolder))
			{
				Debug.LogError("Unable to find writeable location for projects");
				return;
			}

			string path = Path.Combine(documentsFolder, ProjectsFolderName);

			if (fileSystem.TryEnsureDirectoryExistsAndHasWriteAccess(path))
			{
				ProjectsFolder = path;
				return;
			}

			Debug.LogError("Unable to create directory for projects at " + path);
		}

		/// <summary>
		/// Starts with an empty Project, so Project is not null before the first load.
		/// </summary>
		private readonly ReactiveProperty<Project> project = new ReactiveProperty<Project>(new Project());

		/// <summary>
		/// Activating a project happens in a fixed order: notify observers, derive box names, show
		/// the success dialog, then hand presets, boxes and the event to their systems.
		/// </summary>
		public void SetProject([NotNull] Project p)
		{
			Requires.NotNull(p);

			// Subscribers are notified first, so they see the new project before its box names are
			// rewritten and before the other systems are updated.
			project.SetValueAndForceNotify(p);

			// The box name is derived from its file name. When the importer returns null, the
			// stored name is kept.
			foreach (Box boxScene in p.BoxScenes.Values)
			{
				boxScene.Name = BoxImporter.GetBoxNameFromFileName(boxScene.FileName) ?? boxScene.Name;
			}

			notificationSystem.CreateDialog(Notifications.Project.SuccessSetProject(p.ProjectFilePath, p.Presets.Count));

			foreach (Preset preset in p.Presets.Values)
			{
				Log($"Restored Preset {preset}");
			}

			foreach (Box box in p.BoxScenes.Values)
			{
				Log($"Restored Box {box}");
			}

			// Now we can set the presets of the project in the system
			presetSystem.SetPresets(Project.Presets.Values);
			boxScenes.Set(Project.BoxScenes.Values);

			// Now we can set the event of the project in the system
			if (p.Event == null)
			{
				// Presets and boxes have already been applied at this point; only the event is
				// left unchanged.
				Debug.LogError($"Project has no event");
				return;
			}
			activeEvent.SetEvent(p.Event);
		}

		/// <summary>
		/// Does nothing unless the license is set and is the full version.
		/// </summary>
		public void Save()
		{
			if (license == null || license.Type != LicenseType.FullVersion)
			{
				return;
			}

			if (Info.CurrentPlatform != Platform.WebGL)
			{
				// A project loaded from the command line is never overwritten in place. The user
				// picks a new location, and the flag is cleared once a path is chosen.
				if (ProjectLoadedPerCommandLine)
				{
					OpenCreateProjectFileBrowser((string s) =>
					{
						ProjectLoadedPerCommandLine = false;
						OnCreateProjectFileSelected(s);
					}, OnCreateProjectFileSelectionAborted);
				}
				else if (Project.HasFile)
				{
					// easy to save since we don't need the file browser
					WriteProjectToFileAndOverwriteIfExists(projectFactory.Create(Project.ProjectFilePath));
				}
				// no file exists so we need to ask the user what to do and where to store the project
				else if (Project.ProjectFilePath == null || !File.Exists(Project.ProjectFilePath))
				{
					// Also covers a path that is set but whose file no longer exists on disk.
					OpenCreateProjectFileBrowser(OnCreateProjectFileSelected, OnCreateProjectFileSelectionAborted);
				}
			}
			else if (Info.CurrentPlatform == Platform.WebGL)
			{
				PromptDownload();
			}
		}

		/// <summary>
		/// Guard against calls on platforms other than WebGL; Save only reaches this method on
		/// WebGL.
		/// </summary>
		private void PromptDownload()
		{
			if (Info.CurrentPlatform != Platform.WebGL)
			{
				Debug.LogError($"{nameof(PromptDownload)} is only supported iff {nameof(Info)}.{nameof(Info.CurrentPlatform)} == {nameof(Platform)}.{nameof(Platform.WebGL)}");
				return;
			}

			Browser.PromptDownload(AsBase64());
		}

		public string AsBase64()
		{
			// Only the current event and the presets from the preset system are serialized. The
			// box dictionary is empty, so boxes are left out of the download.
			byte[] data = Serializer.Serialize(new Project(Project.Event, presetSystem.PresetsAsDictionary(), new Dictionary<string, Box>()));
			return Convert.ToBase64String(data);
		}

		void OnCreateProjectFileSelectionAborted()
		{
			notificationSystem.CreateDialog(Notifications.Project.UserAbortedSave);
		}

		/// <summary>
		/// Makes the project built for the chosen path the active one, then writes it.
		/// </summary>
		[ContractAnnotation("path:null=>halt;")]
		void OnCreateProjectFileSelected([NotNull] string path)
		{
			Requires.NotNull(path);
			Project proj = projectFactory.Create(path);
			SetProject(proj);
			WriteProjectToFileAndOverwriteIfExists(proj);
		}

		/// <summary>
		/// Opens a save dialog for a new .Alvavo project. A chosen path goes to the caller's
		/// callback first, and then CreateAndOverwriteIfExists writes and activates a factory-built
		/// project at the same path.
		/// </summary>
		public void OpenCreateProjectFileBrowser(Action<string> onFileSelected = null, Action onAbortedCallback = null)
		{
			if (license.Type != LicenseType.FullVersion)
			{
				return;
			}

			fileBrowser.SaveFile(
				CreateProjectFileBrowserTitle
			  , GetLastOpenedLocation()
			  , DefaultNameNewProject
			  , FileExtensions.Alvavo
			  , path =>
				{
					if (onFileSelected != null)
					{
						onFileSelected(path);
					}

					CreateAndOverwriteIfExists(path);
				}
			  , onAbortedCallback
			);
		}

		/// <summary>
		/// Unlike OpenCreateProjectFileBrowser, this has no license check and hands the chosen path
		/// only to the caller's callback.
		/// </summary>
		public void OpenSaveProjectFileBrowser(Action<string> onFileSelected, Action onAbortedCallback = null)
		{
			fileBrowser.SaveFile(
				SaveProjectFileBrowserTitle
			  , GetLastOpenedLocation()
			  , DefaultNameNewProject
			  , FileExtensions.Alvavo
			  , onFileSelected
			  , onAbortedCallback
			);
		}

		/// <summary>
		/// The new project becomes active only if writing it succeeds; otherwise an error is logged
		/// and the current project stays.
		/// </summary>
		[ContractAnnotation("path:null=>halt;")]
		private void CreateAndOverwriteIfExists([NotNull] string path)
		{
			Requires.False(string.IsNullOrEmpty(path));

			Project proj = projectFactory.Create(path);
			foreach (var (_, boxScene) in proj.BoxScenes)
			{
				Log($"{proj.Event} {boxScene}");
			}

			if (WriteProjectToFileAndOverwriteIfExists(proj))
			{
				notificationSystem.CreateDialog(Notifications.Project.SuccessCreate(Path.GetFileName(path)));
				SetProject(proj);
				return;
			}

			Debug.LogError($"Failed to save project {proj} to {path}");
		}

		/// <summary>
		/// A coroutine: it shows the loading page and yields one WaitForEndOfFrame, which lets a
		/// frame render with the page visible before the file browser opens.
		/// </summary>
		public System.Collections.IEnumerator OpenProjectFromFile(Action<string> onFileSelected = null, Action onFileSelectionAborted = null)
		{
			if (license.Type != LicenseType.FullVersion)
			{
				yield break;
			}
			
			notificationSystem.ShowLoadingPage();
			yield return new WaitForEndOfFrame();
			// On selection, the current scene is unloaded first, then the file is loaded with
			// loadFirstPreset set, and the caller's callback runs last. LoadProjectFile hides the
			// loading page.
			Action<string> projectFileSelected = (path) =>
			{
				sceneSystem.UnloadScene();
				LoadProjectFile(path, false, true);
				if (onFileSelected != null)
				{
					onFileSelected(path);
				}
			};

			// Without this, an aborted selection would leave the loading page showing.
			Action projectFileSelectionAborted = () => notificationSystem.HideLoadingPage();

			fileBrowser.OpenFile(
				LoadProjectFileBrowserTitle
				, GetLastOpenedLocation()
				, FileExtensions.Alvavo
				, projectFileSelected
				, projectFileSelectionAborted
			);
		}

		/// <summary>
		/// The chosen path goes to the private overload, which lets the user choose which presets
		/// to take over.
		/// </summary>
		public void ImportPresetsFromFile()
		{
			if (license.Type != LicenseType.FullVersion)
			{
				return;
			}
			fileBrowser.OpenFile(
				LoadProjectFileBrowserTitle
				, GetLastOpenedLocation()
				, FileExtensions.Alvavo
				, ImportPresetsFromFile
			);
		}

		/// <summary>
		/// Start directory for every file browser. It is null when neither TryCreateProjectsFolder
		/// nor TrySetProjectFolder found a writable folder.
		/// </summary>
		string GetLastOpenedLocation()
		{
			return ProjectsFolder;
		}

		/// <summary>
		/// The loading page is hidden whether or not the read succeeds. The first preset is loaded
		/// even when reading failed, in which case it comes from whichever project is still active.
		/// </summary>
		public void LoadProjectFile(string path, bool perCommandLine = false, bool loadFirstPreset = false)
		{
			ProjectLoadedPerCommandLine = perCommandLine;
			Project proj = ReadProjectFile(path);
			if (proj != null)
			{
				SetProject(proj);
				// Remembers the directory that contains the file, not the file itself.
				PlayerPrefs.SetString(LastOpenedProjectLocationKey, Directory.GetParent(path).FullName);
			}

			notificationSystem.HideLoadingPage();
			if (loadFirstPreset)
			{
				LoadFirstSceneWithPreset();
			}
		}

		/// <summary>
		/// When a matching scene exists, the preset is applied only in the completion callback of
		/// the scene load, and only then is OnFirstPresetLoaded raised.
		/// </summary>
		public void LoadFirstSceneWithPreset()
		{
			(IRoomScene actScene, Preset actPreset) = FindFirstSceneWithPreset();

			if (actScene != null)
			{
				sceneSystem.LoadScene(actScene).Subscribe(_ => { },
					() => {
						PersistenceManager.LoadPreset(actPreset);
						OnFirstPresetLoaded?.Invoke();
					});
			}
			else
			{
				// Without a match, the first available scene is loaded; FirstOrDefault yields null
				// if none is available.
				sceneSystem.LoadScene(sceneSystem.AvailableScenes.FirstOrDefault());
			}
		}

		/// <summary>
		/// Walks the presets in dictionary order, and for each one searches the available scenes
		/// for the first that matches its room. Example: presets A (no match) and B (matches scene
		/// S) give (S, B). With no match at all it returns (null, last preset examined); with no
		/// presets it returns (null, null).
		/// </summary>
		public Tuple<IRoomScene, Preset> FindFirstSceneWithPreset()
		{
			// Now that we know the projects presets and scenes, we can load the presets scene
			// If there were more than one scene with different presets we can't do much about that.
			IRoomScene nextScene = null;
			Preset lastPreset = null;
			foreach (var preset in Project.Presets)
			{
				nextScene =
					sceneSystem.AvailableScenes.FirstOrDefault(
						s =>
							s is AddressableScene addressableScene
								? PresetSystem.ComparePresetRoomNameAndSceneName(sceneSystem, preset.Value, addressableScene.SceneReference.SceneName)
								: ComparePresetRoomNameAndSceneName(preset.Value, s as BoxScene));
				lastPreset = preset.Value;
				if (nextScene != null)
				{
					break;
				}
			}
			return new Tuple<IRoomScene, Preset>(nextScene, lastPreset);
		}

		/// <summary>
		/// For each preset it takes only the first matching available scene, and returns the preset
		/// when that scene is the one passed in. It returns null when no preset maps to it.
		/// </summary>
		public Preset FindFirstPresetOfScene(IRoomScene scene)
		{
			// we need to reverse the logic from above
			foreach (var preset in Project.Presets)
			{
				IRoomScene nextScene =
					sceneSystem.AvailableScenes.FirstOrDefault(
						s =>
							s is AddressableScene addressableScene
								? PresetSystem.ComparePresetRoomNameAndSceneName(sceneSystem, preset.Value, addressableScene.SceneReference.SceneName)
								: ComparePresetRoomNameAndSceneName(preset.Value, s as BoxScene));
				if (nextScene != null && nextScene == scene)
				{
					return preset.Value;
				}
			}
			return null;
		}

		/// <summary>
		/// A box scene matches when its box's file name equals the preset's room name.
		/// </summary>
		private static bool ComparePresetRoomNameAndSceneName(Preset preset, BoxScene scene)
		{
			return scene.Box.FileName == preset.RoomName;
		}

		/// <summary>
		/// Imports every preset in the decoded project without showing notifications. A project
		/// that fails to deserialize ends the import after the corrupt-file dialog.
		/// </summary>
		public void ImportPresetsFromBase64(string base64)
		{
			byte[] data = Convert.FromBase64String(base64);
			Project proj = LoadProjectFromBytes(data);
			if (proj == null)
			{
				return;
			}
			ImportPresetsFromProject(proj, proj.Presets, false);
		}

		private Project LoadProjectFromBytes(byte[] bytes)
		{
			Project proj;
			try
			{
				// Each box is replaced under its own key with a copy whose region info is updated
				// from an empty project name. Only InvalidOperationException is caught here.
				proj = Serializer.Deserialize<Project>(bytes);

				// Iterating a snapshot allows the entries to be removed and re-added inside the
				// loop.
				foreach (var kv in proj.BoxScenes.ToArray()) // need to do toArray, because we are changing the list
				{
					Box box = kv.Value;
					box = boxScenes.UpdateRegionInfoFromFileName("", box);
					var newKey = kv.Key;
					proj.BoxScenes.Remove(kv.Key);
					proj.BoxScenes.Add(newKey, box);
				}
			}
			catch (InvalidOperationException e)
			{
				notificationSystem.CreateDialog(Notifications.Project.ErrorLoadFileCorrupt("<bytes>"));
				Debug.LogError($"Failed to deserialize project because of {e.Message}");
				return null;
			}
			return proj;
		}

		/// <summary>
		/// Fills the import dialog with one toggle row per preset, each checked at the start. The
		/// actual import waits for the OK button.
		/// </summary>
		private void ImportPresetsFromFile(string path)
		{
			Project p = ReadProjectFile(path);
			if (p == null)
			{
				return;
			}
			DialogUISystem dialogSystem = notificationSystem.RegisteredDialogUISystem;
			dialogSystem.SetLayoutsImportActive(true);
			// Maps each key/preset pair to its toggle state. The closure at the listener writes
			// back into this dictionary.
			Dictionary<KeyValuePair<string, Preset>, bool> layoutsDict = new Dictionary<KeyValuePair<string, Preset>,bool>();
			foreach (var preset in p.Presets)
			{
				Transform textGo = UnityEngine.Object.Instantiate(dialogSystem.LayoutsImportLayoutPrefab);
				textGo.SetParent(dialogSystem.LayoutsImportLayoutParent, false);
				textGo.GetComponentInChildren<TMPro.TMP_Text>().text = preset.Value.RoomName + " - " + preset.Value.Name;
				layoutsDict[preset] = true;
				textGo.GetComponentInChildren<Toggle>().onValueChanged.AddListener((b) => layoutsDict[preset] = b);
			}
			// Dropping any earlier subscription stops a previous dialog's handler from also firing
			// on the same OK click.
			layoutsImportSubscription?.Dispose();
			layoutsImportSubscription = dialogSystem.LayoutsImportOKButton.OnClickAsObservable().Subscribe(_ => Import(layoutsDict, p, dialogSystem));
		}

		private IDisposable layoutsImportSubscription;

		/// <summary>
		/// Runs once per OK click: it unsubscribes, gathers the checked presets, clears the dialog
		/// rows and hides the dialog before importing with notifications.
		/// </summary>
		private void Import(Dictionary<KeyValuePair<string, Preset>, bool> layoutsDict, Project p, DialogUISystem dialogSystem)
		{
			layoutsImportSubscription?.Dispose();
			layoutsImportSubscription = null;
			Dictionary<string, Preset> activePresets = new Dictionary<string, Preset>();
			foreach (var item in layoutsDict)
			{
				if (item.Value)
				{
					activePresets.Add(item.Key.Key, item.Key.Value);
				}
			}

			for (var i = 0; i < dialogSystem.LayoutsImportLayoutParent.childCount; i++)
			{
				UnityEngine.Object.Destroy(dialogSystem.LayoutsImportLayoutParent.GetChild(i).gameObject);
			}

			dialogSystem.SetLayoutsImportActive(false);

			ImportPresetsFromProject(p, activePresets, true);
		}

		/// <summary>
		/// This only adds the presets from project to the already existing ones
		/// </summary>
		private void ImportPresetsFromProject(Project p, Dictionary<string, Preset> presets, bool showNotifications)
		{
			// Only when the property reports no value is the incoming project adopted whole
			// instead of merged.
			if (!project.HasValue)
			{
				SetProject(p);
				return;
			}

			// Imported presets overwrite existing ones with the same key. Example: with existing
			// keys a and b and imported keys b and c, b is replaced (update notification), c is
			// added, and a is kept.
			foreach (var preset in presets)
			{
				if (showNotifications)
				{
					if (Project.Presets.ContainsKey(preset.Key))
					{
						notificationSystem.CreateDialog(Plugins.Spaghetti.GalreVik.UI.Notifications.Configuration.Notifications.Notifications.Project.SuccessImportAndUpdatePreset(preset.Key, preset.Value.RoomName));
					}
					else
					{
						notificationSystem.CreateDialog(Plugins.Spaghetti.GalreVik.UI.Notifications.Configuration.Notifications.Notifications.Project.SuccessImportPreset(preset.Key, preset.Value.RoomName));
					}
				}
				Project.Presets[preset.Key] = preset.Value;
			}

			// The preset system is refreshed from the merged dictionary, and the project is
			// written back only if it already has a file path.
			presetSystem.SetPresets(Project.Presets.Values);

			if (!string.IsNullOrEmpty(Project.ProjectFilePath))
			{
				WriteProjectToFileAndOverwriteIfExists(Project);
			}
		}

		/// <summary>
		/// Returns null after showing the corrupt-file dialog when the read raises an IOException
		/// or deserialization raises an InvalidOperationException. Other exceptions propagate.
		/// </summary>
		public Project ReadProjectFile(string path)
		{
			byte[] bytes;
			Project proj;

			try
			{
				bytes = File.ReadAllBytes(path);
			}
			catch (IOException e)
			{
				notificationSystem.CreateDialog(Notifications.Project.ErrorLoadFileCorrupt(path));
				Debug.LogError($"Failed read {path} because of {e.Message}");
				return null;
			}

			try
			{
				proj = Serializer.Deserialize<Project>(bytes);
				// The path used to read the file becomes the project's path, and its name without
				// extension is used to update each box's region info.
				proj.ProjectFilePath = path;
				
				var projectName = Path.GetFileNameWithoutExtension(path);
				foreach (var kv in proj.BoxScenes.ToArray()) // need to do toArray, because we are changing the list
				{
					Box box = kv.Value;
					box = boxScenes.UpdateRegionInfoFromFileName(projectName, box);
					var newKey = kv.Key;
					proj.BoxScenes.Remove(kv.Key);
					proj.BoxScenes.Add(newKey, box);
				}
				
				// Adopts the file's directory as the projects folder only if none was set before.
				TrySetProjectFolder(path);
			}
			catch (InvalidOperationException e)
			{
				notificationSystem.CreateDialog(Notifications.Project.ErrorLoadFileCorrupt(path));
				Debug.LogError($"Failed to deserialize project {path} because of {e.Message}");
				return null;
			}

			return proj;
		}

		/// <summary>
		/// Box names are set from the file name with no fallback to the stored name. SetProject
		/// then derives them again and shows its own dialog after this one.
		/// </summary>
		public void LoadProject(Project p, bool loadFirstPreset = false)
		{
			foreach (Box box in p.BoxScenes.Values)
			{
				box.Name = BoxImporter.GetBoxNameFromFileName(box.FileName);
			}

			notificationSystem.CreateDialog(Notifications.Project.SuccessLoadProject(p.ProjectFilePath, p.Presets.Count));

			foreach (Preset preset in p.Presets.Values)
			{
				Log($"Restored Preset {preset}");
			}

			foreach (Box box in p.BoxScenes.Values)
			{
				Log($"Restored Box {box}");
			}

			SetProject(p);
			if (loadFirstPreset)
			{
				LoadFirstSceneWithPreset();
			}
		}

		[ContractAnnotation("p:null => halt;")]
		private bool WriteProjectToFileAndOverwriteIfExists([NotNull] Project p)
		{
			Requires.NotNull(p);
			// Both the project and a non-empty file path are required. Serialization and IO
			// failures are logged and reported as false without any dialog.
			Requires.NotNullNotEmpty(p.ProjectFilePath);

			byte[] serialized;
			try
			{
				serialized = Serializer.Serialize(p);
			}
			catch (InvalidOperationException e)
			{
				Debug.LogError($"Failed to write project to {p.ProjectFilePath} because of {e.Message}");
				return false;
			}

			try
			{
				File.WriteAllBytes(p.ProjectFilePath, serialized);
				TrySetProjectFolder(p.ProjectFilePath);
			}
			catch (IOException e)
			{
				Debug.LogError($"Failed to write project to {p.ProjectFilePath} because of {e.Message}");
				return false;
			}

			// Only a complete write shows the save dialog and marks the unsaved-changes state as
			// clean.
			notificationSystem.CreateDialog(Notifications.Project.SuccessSave);
			unsavedChangesSystem.SetClean();
			return true;
		}

		/// <summary>
		/// Only fills an empty ProjectsFolder, and only with a directory that exists and is
		/// writable. It also stores that directory in PlayerPrefs.
		/// </summary>
		void TrySetProjectFolder(string path)
		{
			if (!string.IsNullOrEmpty(ProjectsFolder))
			{
				return;
			}

			var fileinfo = new FileInfo(path);

			if (fileinfo.Directory == null)
			{
				return;
			}

			path = fileinfo.Directory.FullName;
			if (fileSystem.TryEnsureDirectoryExistsAndHasWriteAccess(path))
			{
				ProjectsFolder = path;
				PlayerPrefs.SetString(LastOpenedProjectLocationKey, path);
			}
		}

		[HotkeyListener]
		public void Tick()
		{
			// Hotkeys fire when the key is released.
			if (SmartKeys.GetUp.OpenProject)
			{
				// The coroutine is run to completion right away by calling MoveNext in a loop, so
				// the yielded WaitForEndOfFrame does not defer anything here.
				var routine = OpenProjectFromFile();
				while (routine.MoveNext())
				{
				}
			}

			if (SmartKeys.GetUp.NewProject)
			{
				// Uses the default abort handling, so no abort callback is passed.
				OpenCreateProjectFileBrowser(OnCreateProjectFileSelected);
			}
		}

		/// <summary>
		/// Calls are removed at compile time unless the DEBUG_PROJECTSYSTEM symbol is defined.
		/// </summary>
		[System.Diagnostics.Conditional("DEBUG_PROJECTSYSTEM")]
		static void Log(string msg)
		{
		}
	}
}
