using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Controller.Repositories.Prefabs;
using Frameworks.Prefabs;
using Infrastructure.Enums.Categories;
using Infrastructure.Layers;
using Main.Galmeno.AddressableAssetSystem;
using Main.Galmeno.Application.Model.Behaviour;
using Model.VariantGroups;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Frameworks.AddressableAssetSystem
{
    /// <summary>
    /// Holds the room list and the item catalog that ProjectInstaller binds. The catalog ships as the data file
    /// AddressableAssetCatalog.json: its variant groups, and its item prefabs, each built as a blank prefab with the
    /// components it names (those in the build) and a box collider of its size, registered under its addressable key.
    /// </summary>
    public class AddressablesMetaLoader : MonoBehaviour
    {
        public const string CatalogFile = "AddressableAssetCatalog.json";

        public AddressableSceneList RoomList;
        public SerializedAdressableAssetCatalog AddressableAssetCatalog;

        private static Dictionary<string, Type> componentTypes;

        private void Awake()
        {
            if (AddressableAssetCatalog == null || AddressableAssetCatalog.Catalog.Length == 0)
            {
                AddressableAssetCatalog = LoadCatalog();
            }
        }

        public static SerializedAdressableAssetCatalog LoadCatalog()
        {
            CatalogData data;
            using (var reader = new StreamReader(typeof(AddressablesMetaLoader).Assembly.GetManifestResourceStream(CatalogFile)))
            {
                data = JsonConvert.DeserializeObject<CatalogData>(reader.ReadToEnd());
            }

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
            return catalog;
        }

        private static GameObject BuildPrefab(ItemData data, VariantGroup group)
        {
            var prefab = Addressables.RegisterPrefab(data.Key, data.Key.Split('/').Last(),
                data.Components.Where(ComponentTypes.ContainsKey).Select(c => ComponentTypes[c]));
            prefab.layer = (int) Enum.Parse<Layer>(data.Layer);

            var box = prefab.AddComponent<BoxCollider>();
            box.size = new Vector3(data.Size[0], data.Size[1], data.Size[2]);
            box.center = new Vector3(0f, data.Size[1] / 2f, 0f);

            var item = prefab.GetComponent<Item>();
            if (item != null)
            {
                JsonUtility.FromJsonOverwrite(JsonConvert.SerializeObject(new { id = data.ID, data.VariantName }), item);
                item.VariantGroup = group;
            }
            foreach (var values in data.Values ?? new Dictionary<string, object>())
                JsonUtility.FromJsonOverwrite(JsonConvert.SerializeObject(values.Value), prefab.GetComponent(ComponentTypes[values.Key]));
            return prefab;
        }

        // the components by class name, of the project and of the engine
        private static Dictionary<string, Type> ComponentTypes => componentTypes ??= new[] { typeof(Item).Assembly, typeof(Component).Assembly }
            .SelectMany(a => a.GetTypes())
            .Where(t => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition)
            .GroupBy(t => t.Name)
            .ToDictionary(g => g.Key, g => g.First());

        private class CatalogData
        {
            public VariantGroupData[] VariantGroups;
            public ItemData[] Items;
        }

        private class VariantGroupData
        {
            public string Name;
            public Category Category;
            public Subcategory Subcategory;
        }

        private class ItemData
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
            public Dictionary<string, object> Values;
        }
    }
}
