// The asset build's and the room scenes' part (the assets and scenes are not written): builds the item catalogue and
// the room list from the data file AddressableAssetCatalog.json (src/Frameworks/AddressableAssetSystem)
// and hands them to the scene's AddressablesMetaLoader, as the scene's references would. Each item is a blank prefab
// with the components it names (those in the build) and a box collider of its size, registered under its addressable
// key, with the component field values it gives; each room a scene of a blank floor, four walls and a Room.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Controller.Repositories.Prefabs;
using Frameworks.AddressableAssetSystem;
using Frameworks.Prefabs;
using Infrastructure.Enums.Categories;
using Infrastructure.Layers;
using Main.Galmeno.AddressableAssetSystem;
using Main.Galmeno.Application.Model.Behaviour;
using Model.VariantGroups;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Plugins.GalreVik.Scenes.Rooms;
using Systems.ExitPaths.Behaviours;
using UnityEngine.AddressableAssets;
using UnityEngine.SceneManagement;
using Zenject;
using Object = UnityEngine.Object;

public static class Catalog
{
	public const string CatalogFile = "AddressableAssetCatalog.json";

	static Dictionary<string, Type> componentTypes;

	// Fills the loader's two references, as the scene holds them.
	public static void Fill(AddressablesMetaLoader loader)
	{
		var data = ReadData();
		loader.RoomList = LoadRoomList(data);
		loader.AddressableAssetCatalog = LoadCatalog(data);
	}

	static SerializedAdressableAssetCatalog LoadCatalog(CatalogData data)
	{
		var groups = data.VariantGroups.ToDictionary(g => g.Name, g =>
		{
			var group = ScriptableObject.CreateInstance<VariantGroup>();
			group.SetGroupName(g.Name);
			group.SetCategory(g.Category);
			group.SetSubcategory(g.Subcategory);
			return group;
		});

		var catalog = ScriptableObject.CreateInstance<SerializedAdressableAssetCatalog>();
		catalog.name = "AddressableAssetCatalog";
		catalog.AddressableItemPrefabCatalog = data.Items.Select(i => new AddressableItemPrefab
		{
			AddressableKey = i.Key,
			ID = i.ID,
			UUID = i.UUID,
			ItemDisplayName = i.DisplayName,
			ItemVariantName = i.VariantName,
			VariantGroup = groups[i.VariantGroup],
			Prefab = BuildPrefab(i, groups[i.VariantGroup])
		}).ToArray();
		var prefabs = catalog.AddressableItemPrefabCatalog.ToDictionary(p => p.AddressableKey, p => p.Prefab);
		foreach (var i in data.Items.Where(i => i.Values != null))
			SetValues(prefabs[i.Key], i.Values, prefabs);
		return catalog;
	}

	static CatalogData ReadData()
	{
		using (var reader = new StreamReader(typeof(Catalog).Assembly.GetManifestResourceStream(CatalogFile)))
		{
			return JsonConvert.DeserializeObject<CatalogData>(reader.ReadToEnd());
		}
	}

	static AddressableSceneList LoadRoomList(CatalogData data)
	{
		var list = ScriptableObject.CreateInstance<AddressableSceneList>();
		list.ScenesReference = data.Rooms.Select(r =>
		{
			var reference = ScriptableObject.CreateInstance<SceneReference>();
			reference.Key = r.Key;
			reference.DisplayName = r.DisplayName;
			reference.SceneName = r.SceneName;
			reference.Uuid = r.Uuid;
			Addressables.RegisterScene(r.Key, r.SceneName);
			SceneManager.SetSceneContent(r.SceneName, () => BuildRoom(r));
			return reference;
		}).ToArray();
		return list;
	}

	// A room scene: a blank floor to place on, walls of the room's size round it, a spawn point in the middle, an emergency
	// exit (Sink) at each of its exits' positions, injected when the scene loads.
	static void BuildRoom(RoomData data)
	{
		var size = new Vector3(data.Size[0], data.Size[1], data.Size[2]);
		var room = new GameObject(data.SceneName).AddComponent<Room>();
		var floor = new GameObject("Floor", typeof(BoxCollider)) { layer = (int) Layer.Placeable };
		floor.transform.SetParent(room.transform, false);
		floor.GetComponent<BoxCollider>().size = new Vector3(size.x, 0f, size.z);
		// the room model's ground under it: the floor the wall helper looks for, the surface lines measure on
		foreach (var layer in new[] { Layer.Floor, Layer.Measureable })
		{
			var ground = new GameObject("Ground" + layer, typeof(BoxCollider)) { layer = (int) layer };
			ground.transform.SetParent(room.transform, false);
			ground.GetComponent<BoxCollider>().size = new Vector3(size.x, 0f, size.z);
		}
		for (var i = 0; i < 4; i++)
		{
			var alongX = i < 2;
			var wall = new GameObject("Wall" + i, typeof(BoxCollider)) { layer = (int) Layer.Obstacles };
			wall.transform.SetParent(room.transform, false);
			wall.transform.localPosition = alongX ? new Vector3(0f, size.y / 2f, (i * 2 - 1) * size.z / 2f) : new Vector3((i * 2 - 5) * size.x / 2f, size.y / 2f, 0f);
			wall.GetComponent<BoxCollider>().size = alongX ? new Vector3(size.x, size.y, 0.2f) : new Vector3(0.2f, size.y, size.z);
		}
		room.SpawnPointPlayer = new GameObject("SpawnPoint").transform;
		room.SpawnPointPlayer.SetParent(room.transform, false);
		room.CenterOfRoom = room.SpawnPointPlayer;
		for (var i = 0; i < data.Exits.Length; i++)
		{
			var exit = new GameObject("Exit" + i, typeof(Sink), typeof(ZenAutoInjecter));
			exit.transform.SetParent(room.transform, false);
			exit.transform.localPosition = new Vector3(data.Exits[i][0], 0f, data.Exits[i][1]);
		}
	}

	static GameObject BuildPrefab(ItemData data, VariantGroup group)
	{
		var prefab = Addressables.RegisterPrefab(data.Key, data.Key.Split('/').Last(),
			data.Components.Where(ComponentTypes.ContainsKey).Select(c => ComponentTypes[c]));
		prefab.layer = (int) Enum.Parse<Layer>(data.Layer);

		var box = prefab.AddComponent<BoxCollider>();
		box.size = new Vector3(data.Size[0], data.Size[1], data.Size[2]);
		box.center = new Vector3(0f, data.Size[1] / 2f, 0f);
		box.isTrigger = data.Trigger;

		// the parts the art would hold: blank ones for the empty fields of the components named, then the parts
		// ("Child/Component") that the code looks for in them
		foreach (var name in data.Blank ?? new string[0])
			Placeholders.Fill(prefab.GetComponent(ComponentTypes[name]), 1);
		foreach (var path in (data.Parts ?? new string[0]).Select(p => p.Split('/')))
			(prefab.transform.Find(path[0]) ?? prefab.transform).gameObject.AddComponent(ComponentTypes[path[1]]);

		var item = prefab.GetComponent<Item>();
		if (item != null)
		{
			JsonUtility.FromJsonOverwrite(JsonConvert.SerializeObject(new { id = data.ID, data.VariantName }), item);
			item.VariantGroup = group;
		}
		return prefab;
	}

	// the item's component field values; a reference to another item's prefab is given by its addressable key
	static void SetValues(GameObject prefab, Dictionary<string, Dictionary<string, JToken>> values, Dictionary<string, GameObject> prefabs)
	{
		foreach (var component in values)
		{
			var target = prefab.GetComponent(ComponentTypes[component.Key]);
			foreach (var value in component.Value)
			{
				var field = target.GetType().GetField(value.Key);
				field.SetValue(target, typeof(Object).IsAssignableFrom(field.FieldType)
					? prefabs[(string) value.Value].GetComponent(field.FieldType)
					: value.Value.ToObject(field.FieldType));
			}
		}
	}

	// the components by class name, of the project and of the engine
	static Dictionary<string, Type> ComponentTypes => componentTypes ??= new[] { typeof(Item).Assembly, typeof(Component).Assembly }
		.SelectMany(a => a.GetTypes())
		.Where(t => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition)
		.GroupBy(t => t.Name)
		.ToDictionary(g => g.Key, g => g.First());

	class CatalogData
	{
		public VariantGroupData[] VariantGroups;
		public ItemData[] Items;
		public RoomData[] Rooms;
	}

	class RoomData
	{
		public string Key;
		public string DisplayName;
		public string SceneName;
		public string Uuid;
		public float[] Size;
		public float[][] Exits;
	}

	class VariantGroupData
	{
		public string Name;
		public Category Category;
		public Subcategory Subcategory;
	}

	class ItemData
	{
		public string Key;
		public int ID;
		public string UUID;
		public string DisplayName;
		public string VariantName;
		public string VariantGroup;
		public string[] Components;
		public float[] Size;
		public string Layer;
		public bool Trigger;
		public string[] Blank;
		public string[] Parts;
		public Dictionary<string, Dictionary<string, JToken>> Values;
	}
}
