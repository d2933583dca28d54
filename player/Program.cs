// The start: does Unity's part for the project. It builds the scene's root objects (the scenes themselves are not
// written), runs the Zenject contexts, then the frame loop, and reads the user's mouse and keyboard as typed commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Infrastructure.LoginAuthentication.Cryptolense;
using Infrastructure.LoginAuthentication.Identification;
using Infrastructure.LoginAuthentication.Licensing;
using Plugins.Spaghetti.GalreVik.UI.Notifications.Tooltips;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

public static class Program
{
	// The project's installers and scene behaviours by class name, as the scenes hold them; each is created once it is in the build.
	static readonly string[] ProjectInstallers = { "ProjectInstaller" };
	static readonly string[] AssetInstallers = { "PrefabInstaller", "VisualsInstaller", "NotificationSystemInstaller", "EmergencyExitInstaller", "DebugSceneInstaller" };
	static readonly string[] SceneInstallers = { "MainInterfaceInstaller", "PathfindingInstaller" };
	// What the project's prefabs hold beside the component that their installer field names ("Child/Component" for a part
	// in a child object): the prefab assets are not written, so the blank placeholders get these parts.
	static readonly Dictionary<string, string[]> PrefabParts = new Dictionary<string, string[]>
	{
		["TopdownCameraPrefab"] = new[] { "Camera", "PostProcessLayer" },
		["PreviewCameraPrefab"] = new[] { "Camera" },
		["Label"] = new[] { "RectTransform", "Label", "InputField/RectTransform", "InputField/TMP_InputField" },
		["AstarPathPrefab"] = new[] { "FunnelModifier", "SimpleSmoothModifier" },
		["SittingPeoplePrefab"] = new[] { "Nobody/MeshRenderer", "Person/MeshRenderer" }, // child 0 is "no person"
		["SourceIconPrefab"] = new[] { "SourceIcon" },
		["WallMeasurementTextPrefab"] = new[] { "Text/TextMeshProUGUI" },
		["EmergencyExitButtonPrefab"] = new[] { "BoxCollider" }, // clicked on the plan
		["AvatarPrefab"] = new[] { "CharacterController", "AvatarCamera/Camera", "AvatarCamera/AvatarCamera", "AvatarCamera/PostProcessLayer", "VRCamera/Camera", "VRCamera/VRCamera", "VRCamera/PostProcessLayer" },
	};
	// The fields a prefab leaves empty for the code to set ("Prefab/Component.field": an exit button's exit): no placeholder.
	static readonly string[] PrefabEmptyFields = { "EmergencyExitButtonPrefab/EmergencyExitButton.Sink" };
	// The tags the prefabs carry (the avatar is the "Player" that doors, interactables and portals wait for).
	static readonly Dictionary<string, string> PrefabTags = new Dictionary<string, string> { ["AvatarPrefab"] = "Player" };
	// The layers the prefabs are on (an exit's button is found by the plan's click).
	static readonly Dictionary<string, Infrastructure.Layers.Layer> PrefabLayers = new Dictionary<string, Infrastructure.Layers.Layer> { ["EmergencyExitButtonPrefab"] = Infrastructure.Layers.Layer.Selectables };
	// The prefabs the project loads from Resources (path), blank assets that get their parts from PrefabParts.
	static readonly string[] ResourcePrefabs = { "Prefabs/Label" };
	// The prefab arrays the scene fills: field name and count (the sun and the fill light).
	static readonly Dictionary<string, int> PrefabArrays = new Dictionary<string, int> { ["RealtimeLights"] = 2 };
	// The arrays of ScriptableObjects the project's data assets hold: field name and count (the rule sets: one country, one county).
	static readonly Dictionary<string, int> AssetArrays = new Dictionary<string, int> { ["RuleSetsCountries"] = 1, ["RuleSetsCounties"] = 1 };
	// The engine parts a scene behaviour's object holds beside it (the interface loader's canvas).
	// The scenes of the build settings (the interface scenes that UIInfo loads; their objects are in the main scene here).
	static readonly string[] BuildScenes = { "Main", "MainInterface", "Background", "Toolbar", "Views", "Watermark", "DetailView", "MaterialDetailView", "Dialogs", "AvatarCreation", "Export", "Settings" };
	static readonly string[] SceneBehaviours =
	{
		"LoadMainInterfaceUISystem", "LoadSceneUI", "Login", "FileAssociation", "MultiDisplaySystem", "InterfaceBPBrowser",
		"ToolbarUISystem", "ToolsUISystem", "PresetUISystem", "SpacerUISystem", "UIExportSystem", "SelectItemPrefabView", "PortalController", "DialogUISystem", "AddressablesMetaLoader",
		"ColumnButtonSystem",
		"CrosshairUISystem",
		"DragSelectionHandler",
		"DetailItemViewUISystem",
		"ProjectSettingsDialog",
		"MaterialUISystem",
		"EmergencyExitUISystem",
		"FirstPersonRayCaster", // a right click in first person opens a surface's materials
	};
	// The Settings scene's behaviours: LoadMainInterfaceUISystem loads that scene after the Toolbar scene, so they are built
	// once the others have started (the toolbar's settings toggle has shown the view before the view hides itself).
	static readonly string[] SettingsSceneBehaviours = { "SettingsView", "VRSettingsUISystem" };
	// The names the scenes give to the objects that code looks up by name (a scene behaviour's object, or a plain object).
	static readonly Dictionary<string, string> SceneObjectNames = new Dictionary<string, string> { ["DialogUISystem"] = "DialogsCanvas" };
	static readonly string[] SceneObjects = { "LabelsCanvas/Labels" }; // "Canvas/Child": a child of the canvas
	// The children a scene behaviour's object holds in the scene before the placeholders of its fields (Login's child 0 is its error panel);
	// after them, "Panel/Child=Component,Component" puts the (found or new) child into that panel and gives it those scene components.
	static readonly Dictionary<string, string[]> SceneChildren = new Dictionary<string, string[]>
	{
		["Login"] = new[] { "ErrorPanel" },
		["MaterialUISystem"] = new[] { "MaterialsPanel" },
		["DetailItemViewUISystem"] = new[] { "ModularSize/ModularSizeX", "ModularSize/ModularSizeY", "BoothImport/ImportBoothFileButton", "TableDetailSubView=TableDetailSubView",
			"TableDetailSubView/SeatCountInput=RangedIntegerInputFieldTMP,SeatCountInputField", "SeatDetailSubView=SeatDetailSubView", "StreamDetailSubView=StreamDetailSubView",
			"PortalDetailSubView=PortalDetailSubView", "ChromaDetailSubView=ChromaDetailSubView", "LightDetailSubView=LightDetailSubView", "PlaceholderDetailSubView=PlaceholderDetailSubView" },
	};
	// The panels a scene behaviour's Transform fields name, with their parts ("Field/Child/Component": the portal layout panel's preset dropdown).
	static readonly Dictionary<string, string[]> SceneFieldParts = new Dictionary<string, string[]> { ["DialogUISystem"] = new[] { "PortalLayout/LayoutDropdown/TMP_Dropdown" } };
	// The field objects the scene holds outside their behaviour's object (the export panel's on/off switch shows and hides the panel).
	static readonly Dictionary<string, string[]> SceneRootFields = new Dictionary<string, string[]> { ["UIExportSystem"] = new[] { "BPExportOnOffSwitch" } };
	// The other components a scene behaviour's object holds ("Child/Component" for one on a child or a field's placeholder): the
	// top view's drag panel turns the pointer calls into events, the loader's object is also the viewer's start screen.
	static readonly Dictionary<string, string[]> SceneParts = new Dictionary<string, string[]>
	{
		["LoadMainInterfaceUISystem"] = new[] { "CanvasScaler", "WebGLViewerUISystem" },
		["DragSelectionHandler"] = new[] { "PointerTrigger" },
		["InterfaceBPBrowser"] = new[] { "Browser" },
		["DialogUISystem"] = new[] { "LayoutsImportLayoutPrefab/Toggle", "LayoutsImportLayoutPrefab/TextMeshProUGUI" },
		["DetailItemViewUISystem"] = new[] { "Canvas", "ExitMenu/RectTransform", "ExitMenu/Animation", "ColorPicker/RectTransform" },
		["VRSettingsUISystem"] = new[] { "VREnableToggle/Text" },
		["SettingsView"] = new[] { "DefaultLocationInputField/InputTextUGUIResolver" },
	};
	// Values the scene gives its objects' members ("Object/Child/Component.member", in this order): the settings' speed and body
	// height sliders (range, start), the default folder field's binding to its setting, the table sub-view's seat sides.
	static readonly (string Path, object Value)[] SceneValues =
	{
		("VRSettingsUISystem/PlayerSpeedSlider/Slider.minValue", 1f), ("VRSettingsUISystem/PlayerSpeedSlider/Slider.maxValue", 10f),
		("VRSettingsUISystem/PlayerSpeedSlider/Slider.value", 5f),
		("VRSettingsUISystem/PlayerHeightSlider/Slider.minValue", 1.5f), ("VRSettingsUISystem/PlayerHeightSlider/Slider.maxValue", 2.2f),
		("VRSettingsUISystem/PlayerHeightSlider/Slider.value", 1.84f),
		("SettingsView/DefaultLocationInputField/InputTextUGUIResolver.ID", "defaultLocation"),
		("DetailItemViewUISystem/TableDetailSubView/RectangularSeatSideDD/TMP_Dropdown.options",
			Enum.GetNames(typeof(Model.Behaviour.TableUtilities.SpawnSeatsRectangular.Side)).Select(n => new TMPro.TMP_Dropdown.OptionData(n)).ToList()),
	};
	// Fields that the scene points at objects of their own (not the behaviour's own transform): a child named after the field,
	// or a root object for "/name" (the 2D fullscreen toggle stays outside the toolbar, which it shows again).
	static readonly Dictionary<string, string[]> FieldObjects = new Dictionary<string, string[]>
	{
		["ToolbarUISystem"] = new[] { "/toggleFullscreen2D" },
		["DialogUISystem"] = new[] { "LayoutsImport", "LayoutsImportLayoutParent", "LayoutsImportLayoutPrefab" },
	};

	static readonly Dictionary<string, Type> projectTypes = System.Reflection.Assembly.Load("Galmeno").GetTypes()
		.Where(t => t.IsClass && !t.IsAbstract && !t.IsGenericTypeDefinition)
		.GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());

	static void StartBanquetProfi()
	{
		var server = new BanquetProfiServer.BpServer("planer", "geheim");
		server.AddEvent(1, DateTime.Today, "Hochzeit", "Muster");
		server.AddProcess(1, "Bestuhlung", "Mobiliar");
		Console.WriteLine($"BanquetProfi: IP 127.0.0.1, port {server.Port}, user planer, password geheim");
	}

	static int Main(string[] args)
	{
		Application.DataFolder = Environment.GetEnvironmentVariable("GALMENO_DATA") ?? Application.DataFolder;
		if (args.Contains("--license-server")) // the refusing licence-server replacement, with the login's setting pointed at it
			Environment.SetEnvironmentVariable("GALMENO_CRYPTOLENS_API", new LicenseServer.RefusingLicenseServer().Address);
		if (args.Contains("--bp-server")) // the BanquetProfi replacement with one event today; its address goes into the export panel
			StartBanquetProfi();
		EngineLoop.Attach();
		BuildScene();
		foreach (var file in args.Where(a => !a.StartsWith("--"))) // a project file to open, as the system's "open with" hands it over
			ImaginationOverflow.UniversalFileAssociation.FileAssociationManager.Instance.Activate(Path.GetFullPath(file));
		EngineLoop.RunFrame();
		string line;
		while (!Application.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			Console.WriteLine("> " + line);
			try
			{
				if (!Run(line))
					break;
			}
			catch (Exception e)
			{
				Console.WriteLine("error: " + e.Message);
			}
		}
		Application.Quit();
		return 0;
	}

	// Builds the scene's root objects and runs the contexts; returns the scene's container (tests start the program here).
	public static DiContainer BuildScene()
	{
		UnityEngine.SceneManagement.SceneManager.SetBuildScenes(BuildScenes);
		var projectContext = new GameObject("ProjectContext");
		projectContext.SetActive(false);
		var project = projectContext.AddComponent<ProjectContext>();
		foreach (var type in Found(ProjectInstallers))
			project.Installers.Add((MonoInstaller)projectContext.AddComponent(type));
		foreach (var type in Found(AssetInstallers))
		{
			var installer = (ScriptableObjectInstaller)ScriptableObject.CreateInstance(type);
			Placeholders.FillAsset(installer);
			project.ScriptableObjectInstallers.Add(installer);
		}
		foreach (var installer in project.Installers)
			Placeholders.FillAsset(installer);

		var sceneContext = new GameObject("SceneContext");
		sceneContext.SetActive(false);
		var scene = sceneContext.AddComponent<SceneContext>();
		foreach (var type in Found(SceneInstallers))
			scene.Installers.Add((MonoInstaller)sceneContext.AddComponent(type));
		foreach (var installer in scene.Installers)
			Placeholders.FillAsset(installer);
		foreach (var path in ResourcePrefabs)
			Resources.Register(path, NewChild(Placeholders.Assets, path.Split('/')[^1]).gameObject);
		AddPrefabParts(project.ScriptableObjectInstallers.Cast<object>().Concat(scene.ScriptableObjectInstallers));
		foreach (var installer in project.ScriptableObjectInstallers.Cast<object>().Concat(project.Installers).Concat(scene.Installers))
			AddAssetArrays(installer, 2);

		var behaviours = Found(SceneBehaviours).Select(BuildBehaviour).ToList();
		foreach (var path in SceneObjects.Select(n => n.Split('/')))
			if (path.Length > 1)
				new GameObject(path[1]).transform.SetParent(new GameObject(path[0], typeof(Canvas)).transform, false);
			else
				new GameObject(path[0]).AddComponent<Canvas>();
		if (!EventSystem.current)
			new GameObject("EventSystem").AddComponent<EventSystem>();

		projectContext.SetActive(true);
		sceneContext.SetActive(true);
		foreach (var go in behaviours)
			go.SetActive(true);
		project.Run();
		scene.Run();
		EngineLoop.RunFrame(); // the scenes above start, then the Settings scene comes
		foreach (var go in Found(SettingsSceneBehaviours).Select(BuildBehaviour).ToList())
		{
			go.SetActive(true);
			scene.Container.InjectGameObject(go);
		}
		return scene.Container;
	}

	// Builds a scene behaviour's object as its scene holds it (inactive): its children, fields' placeholders and parts.
	static GameObject BuildBehaviour(Type type)
	{
		var go = new GameObject(SceneObjectNames.GetValueOrDefault(type.Name, type.Name));
		go.SetActive(false);
		var children = SceneChildren.GetValueOrDefault(type.Name, new string[0]);
		foreach (var child in children.Where(c => !c.Contains('/') && !c.Contains('=')))
			new GameObject(child).transform.SetParent(go.transform, false);
		var behaviour = go.AddComponent(type);
		if (behaviour is Frameworks.AddressableAssetSystem.AddressablesMetaLoader loader)
			Catalog.Fill(loader);
		foreach (var name in FieldObjects.GetValueOrDefault(type.Name, new string[0]))
		{
			var field = type.GetField(name.TrimStart('/'), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
			var obj = new GameObject(name.TrimStart('/'), typeof(RectTransform));
			if (!name.StartsWith("/"))
				obj.transform.SetParent(go.transform, false);
			field.SetValue(behaviour, field.FieldType == typeof(Transform) ? obj.transform : obj.AddComponent(field.FieldType));
		}
		Placeholders.Fill(go);
		foreach (var path in SceneFieldParts.GetValueOrDefault(type.Name, new string[0]).Select(p => p.Split('/')))
		{
			var panel = go.transform.Find(path[0]) ?? NewChild(go.transform, path[0]); // a Transform field's panel: its placeholder
			type.GetField(path[0]).SetValue(go.GetComponent(type), panel);
			Placeholders.Fill(NewChild(panel, path[1]).gameObject.AddComponent(AnyType(path[2])), 1);
		}
		foreach (var field in SceneRootFields.GetValueOrDefault(type.Name, new string[0]))
			go.transform.Find(field).SetParent(null, false);
		foreach (var child in children.Where(c => c.Contains('/') || c.Contains('=')))
		{
			var path = child.Split('=');
			var slash = path[0].LastIndexOf('/');
			var parent = slash < 0 ? go.transform : go.transform.Find(path[0][..slash]) ?? NewChild(go.transform, path[0][..slash]);
			var name = path[0][(slash + 1)..];
			var holder = parent.Find(name) ?? go.transform.Find(name) ?? NewChild(parent, name);
			holder.SetParent(parent, false);
			foreach (var part in Found(path.Length > 1 ? path[1].Split(',') : new string[0]))
				Placeholders.Fill(holder.gameObject.AddComponent(part), 2);
		}
		foreach (var entry in SceneParts.GetValueOrDefault(type.Name, new string[0]))
		{
			var path = entry.Split('/');
			var holder = path.Length == 1 ? go.transform : go.transform.Find(path[0]);
			var part = holder.gameObject.AddComponent(AnyType(path[^1]));
			Placeholders.Fill(part, 1);
			if (part is Toggle toggle) // on, as the editor makes a toggle
				toggle.SetIsOnWithoutNotify(true);
		}
		foreach (var (path, value) in SceneValues.Where(v => v.Path.StartsWith(go.name + "/")))
		{
			var at = path.LastIndexOf('/');
			var member = path[(at + 1)..].Split('.');
			var part = go.transform.Find(path[(go.name.Length + 1)..at]).GetComponent(AnyType(member[0]));
			var property = part.GetType().GetProperty(member[1]);
			if (property != null)
				property.SetValue(part, value);
			else
				part.GetType().GetField(member[1]).SetValue(part, value);
		}
		return go;
	}

	// A project or engine type by its name.
	static Type AnyType(string name) => projectTypes.GetValueOrDefault(name) ?? typeof(GameObject).Assembly.GetTypes().First(t => t.Name == name);

	static void AddPrefabParts(IEnumerable<object> installers)
	{
		foreach (var part in PrefabParts)
			foreach (var entry in part.Value)
			{
				var prefab = Prefab(part.Key);
				var path = entry.Split('/');
				var holder = path.Length == 1 ? prefab : prefab.Find(path[0]) ?? NewChild(prefab, path[0]);
				if (!holder.GetComponent(AnyType(path[^1])))
					Placeholders.Fill(holder.gameObject.AddComponent(AnyType(path[^1])), 1);
			}
		foreach (var tag in PrefabTags)
			Prefab(tag.Key).gameObject.tag = tag.Value;
		foreach (var layer in PrefabLayers)
			Prefab(layer.Key).gameObject.layer = (int)layer.Value;
		// the top view's camera prefab looks straight down, orthographic, 20 m high on the screen
		var plan = Prefab("TopdownCameraPrefab").GetComponent<Camera>();
		(plan.transform.rotation, plan.orthographic, plan.orthographicSize) = (Quaternion.Euler(90, 0, 0), true, 10);
		foreach (var installer in installers)
			foreach (var array in PrefabArrays)
			{
				var field = installer.GetType().GetField(array.Key);
				if (field == null)
					continue;
				var items = Array.CreateInstance(field.FieldType.GetElementType(), array.Value);
				for (int i = 0; i < array.Value; i++)
					items.SetValue(NewChild(Placeholders.Assets, array.Key + i).gameObject.AddComponent(field.FieldType.GetElementType()), i);
				field.SetValue(installer, items);
			}
		foreach (var path in PrefabEmptyFields.Select(e => e.Split('/', '.')))
		{
			var owner = Prefab(path[0])?.GetComponent(AnyType(path[1]));
			var field = owner?.GetType().GetField(path[2]);
			if (field?.GetValue(owner) is Component blank)
				UnityEngine.Object.DestroyImmediate(blank.gameObject);
			field?.SetValue(owner, null);
		}
	}

	static void AddAssetArrays(object asset, int depth)
	{
		foreach (var field in asset.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
		{
			var value = field.GetValue(asset);
			if (value is ScriptableObject inner && depth > 0)
				AddAssetArrays(inner, depth - 1);
			else if (AssetArrays.TryGetValue(field.Name, out var count) && value is Array { Length: 0 })
			{
				var items = Array.CreateInstance(field.FieldType.GetElementType(), count);
				for (int i = 0; i < count; i++)
				{
					var item = ScriptableObject.CreateInstance(field.FieldType.GetElementType());
					Placeholders.FillAsset(item);
					AddAssetArrays(item, depth);
					items.SetValue(item, i);
				}
				field.SetValue(asset, items);
			}
		}
	}

	// The blank prefab of this start named after an installer field (an earlier start's may still be under the assets root).
	static Transform Prefab(string field) => Placeholders.Assets.Cast<Transform>().LastOrDefault(t => t.name == field);

	static Transform NewChild(Transform parent, string name)
	{
		var child = new GameObject(name).transform;
		child.SetParent(parent, false);
		return child;
	}

	static IEnumerable<Type> Found(IEnumerable<string> names) => names.Where(projectTypes.ContainsKey).Select(n => projectTypes[n]);

	static GameObject Find(string path) =>
		GameObject.Find(path) ?? throw new ArgumentException("no object at " + path);

	// Runs one command; false ends the program.
	static bool Run(string line)
	{
		var parts = line.Split(' ', 2);
		var rest = parts.Length > 1 ? parts[1].Trim() : "";
		string Arg(int i) => rest.Split(' ', 2).ElementAtOrDefault(i) ?? "";
		switch (parts[0])
		{
			case "quit":
				return false;
			case "frames":
				EngineLoop.RunFrames(int.Parse(rest));
				return true;
			case "wait": // lets real time pass (answers of servers), running frames meanwhile
				for (var until = DateTime.Now.AddSeconds(double.Parse(rest)); DateTime.Now < until; System.Threading.Thread.Sleep(10))
					EngineLoop.RunFrame();
				return true;
			case "tree":
				Console.Write(Tree(rest.Length == 0 ? null : Find(rest).transform));
				return true;
			case "click":
				Click(Find(rest));
				break;
			case "rightclick":
				Click(Find(rest), PointerEventData.InputButton.Right);
				break;
			case "drag": // drag <path> <x> <y>: the left button pressed at the mouse, moved to x y and let go there
				var at = rest.LastIndexOf(' ', rest.LastIndexOf(' ') - 1);
				var to = rest[(at + 1)..].Split(' ');
				Drag(Find(rest[..at]), new Vector2(float.Parse(to[0]), float.Parse(to[1])));
				break;
			case "toggle":
				Find(Arg(0)).GetComponent<Toggle>().isOn = Arg(1) == "on";
				break;
			case "type":
				Widgets.Type(Find(Arg(0)), Arg(1));
				break;
			case "select":
				Widgets.Select(Find(Arg(0)), Arg(1));
				break;
			case "slide":
				Widgets.Slide(Find(Arg(0)), Arg(1));
				break;
			case "color":
				Widgets.Color(Find(Arg(0)), Arg(1));
				break;
			case "key":
				Input.Press(Key(rest));
				EngineLoop.RunFrame(); // the key is down for this frame and up for the next
				break;
			case "hold":
				Input.Hold(Key(rest));
				break;
			case "release":
				Input.Release(Key(rest));
				break;
			case "mouse":
				Input.MoveMouse(new Vector3(float.Parse(Arg(0)), float.Parse(Arg(1)), 0f));
				break;
			case "scroll":
				Input.Scroll(float.Parse(rest));
				break;
			case "file":
				SFB.StandaloneFileBrowser.Answer(rest);
				return true;
			default:
				Console.WriteLine("unknown command: " + parts[0]);
				return true;
		}
		EngineLoop.RunFrame();
		return true;
	}

	static KeyCode Key(string name) => (KeyCode)Enum.Parse(typeof(KeyCode), name, true);

	static void Click(GameObject go, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
	{
		EventSystem.SetPointerOver(go);
		var data = new PointerEventData(EventSystem.current) { position = Input.mousePosition, button = button };
		ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerEnterHandler);
		var down = EventSystem.Press(go, data);
		var up = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerUpHandler);
		if (ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerClickHandler) == null && down == null && up == null)
			throw new ArgumentException(go.name + " takes no click");
	}

	static void Drag(GameObject go, Vector2 to)
	{
		EventSystem.SetPointerOver(go);
		var data = new PointerEventData(EventSystem.current) { position = Input.mousePosition, pressPosition = Input.mousePosition };
		EventSystem.Press(go, data);
		ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.beginDragHandler);
		Input.MoveMouse(to);
		(data.position, data.dragging) = (to, true);
		ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.dragHandler);
		ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerUpHandler);
		ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.endDragHandler);
	}

	static string Tree(Transform root)
	{
		var text = new StringBuilder();
		void Write(Transform t, int depth)
		{
			text.Append(new string(' ', depth * 2)).Append(t.gameObject.name);
			if (!t.gameObject.activeSelf)
				text.Append(" (inactive)");
			var widgets = t.GetComponents<Component>().Where(c => !(c is Transform)).Select(Widgets.Describe).ToArray();
			if (widgets.Length > 0)
				text.Append(" [").Append(string.Join(", ", widgets)).Append(']');
			text.AppendLine();
			foreach (Transform child in t)
				Write(child, depth + 1);
		}
		if (root != null)
			Write(root, 0);
		else
			foreach (var scene in UnityEngine.SceneManagement.SceneManager.GetAllScenes())
				foreach (var go in scene.GetRootGameObjects())
					Write(go.transform, 0);
		return text.ToString();
	}
}
