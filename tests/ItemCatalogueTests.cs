using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Controller.Items;
using Controller.Repositories.Prefabs;
using Cysharp.Threading.Tasks;
using Frameworks.AddressableAssetSystem;
using Frameworks.Prefabs;
using Infrastructure.Enums.Categories;
using Infrastructure.IModel;
using Infrastructure.LoadingBar;
using Items;
using Presentation.View;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.ResourceManagement.AsyncOperations;
using Xunit;
using Zenject;
using Object = UnityEngine.Object;

namespace Galmeno.Tests
{
	// J3: the item catalogue (the shipped data file) browsed in the item selection view, through the item controllers.
	public class ItemCatalogueTests : IDisposable
	{
		// the loading bar and the item set-up of other jobs, until LoadingProgressSystem and ItemInitializationHelper build
		class NoLoadingBar : ILoadingProgressSystem
		{
			public void Enqueue(AsyncOperationHandle op) { }
			public void Enqueue(AsyncOperation op) { }
		}

		class NoInitialization : IItemInitializationHelper
		{
			public void InitializeItem(IItem item) { }
		}

		readonly ProjectContext project;
		readonly SelectItemPrefabView view;
		readonly GameObject context, loader;

		public ItemCatalogueTests()
		{
			TestScene.Clear();
			context = new GameObject("ProjectContext");
			context.SetActive(false);
			project = context.AddComponent<ProjectContext>();
			loader = new GameObject("AddressablesMetaLoader");
			var catalog = loader.AddComponent<AddressablesMetaLoader>().AddressableAssetCatalog;
			project.InstallMethods.Add(c =>
			{
				// as ProjectInstaller binds them
				c.Bind<IPrefabCatalog>().FromInstance(catalog).AsSingle();
				c.BindInterfacesAndSelfTo<CategorySelectionController>().AsSingle();
				c.BindInterfacesAndSelfTo<TableSeatVariantController>().AsSingle();
				c.BindInterfacesTo<AvailableItemPrefabController>().AsSingle();
				c.Bind<IPrefabProvider>().To<AddressablePrefabProvider>().AsSingle();
				c.Bind<PrefabRepository>().AsSingle();
				c.Bind<IItemRepository>().To<ItemRepository>().AsSingle();
				c.Bind<IItemFactory>().To<ItemFactory>().AsSingle();
				c.Bind<ItemManager>().AsSingle();
				c.Bind<ItemController>().AsSingle();
				c.Bind<IItemVariantsController>().To<ItemVariantsController>().AsSingle();
				c.BindInterfacesTo<SelectItemPrefabView>().FromComponentInHierarchy(true).AsSingle();
				c.Bind<ILoadingProgressSystem>().To<NoLoadingBar>().AsSingle();
				c.Bind<IItemInitializationHelper>().To<NoInitialization>().AsSingle();
			});
			var ui = new GameObject("SelectItemPrefabView");
			ui.transform.SetParent(context.transform);
			view = ui.AddComponent<SelectItemPrefabView>();
			Placeholders.Fill(ui);
			context.SetActive(true);
			project.Run();
			EngineLoop.RunFrame();
		}

		public void Dispose()
		{
			Object.DestroyImmediate(context);
			Object.DestroyImmediate(loader);
		}

		T Resolve<T>() => project.Container.Resolve<T>();

		TMP_Dropdown Dropdown(string name) => view.transform.Find(name).GetComponent<TMP_Dropdown>();

		static string[] Options(TMP_Dropdown d) => d.options.Select(o => o.text).ToArray();

		static T Await<T>(UniTask<T> task)
		{
			var t = task.AsTask();
			for (var until = DateTime.Now.AddSeconds(10); !t.IsCompleted && DateTime.Now < until; Thread.Sleep(1))
				EngineLoop.RunFrame();
			return t.Result;
		}

		[Fact]
		public void TheSelectionViewOffersTheCatalogueAndHandsOnTheChosenItem()
		{
			var chosen = new List<IAddressableItemPrefab>();
			Resolve<CategorySelectionController>().SelectedItemPrefabChanged().Subscribe(chosen.Add);
			var categories = Dropdown("CategoryDropdown");
			var subcategories = Dropdown("SubcategoryDropdown");
			Assert.Equal(new[] { "Mobiliar", "Sonstiges", "Technik" }, Options(categories));
			Assert.Equal("Mobiliar", categories.captionText.text);
			Assert.Equal(new[] { "Stühle für Tische", "Tische" }, Options(subcategories));
			Assert.Equal(new[] { "Eckige Tische", "Runde Tische" }, Options(Dropdown("VariantGroupDropdown")));

			subcategories.value = 0;
			var items = Dropdown("ItemPrefabDropdown");
			Assert.Equal(new[] { "", "Classic", "mit Husse" }, Options(items));
			items.value = 2;

			Assert.Equal(2002, chosen.Last().GetUniqueId());
			Assert.Equal("Bankettstühle", chosen.Last().GetVariantGroup().GetGroupName());
		}

		[Fact]
		public void TheControllersFilterTheCatalogueByCategorySubcategoryAndGroup()
		{
			var available = Resolve<IAvailableItemPrefabController>();
			Assert.Equal(new[] { Category.Furniture, Category.Other, Category.Technology }, available.GetAllCategories());
			Assert.Equal(new[] { Subcategory.Light, Subcategory.Stage }, available.GetSubCategories(Category.Technology));
			var tables = available.GetVariantGroups(Category.Furniture, Subcategory.Table).ToList();
			Assert.Equal(new[] { "Runde Tische", "Eckige Tische" }, tables.Select(g => g.GetGroupName()));
			Assert.Equal(new[] { 1002 }, available.GetItemPrefabs(tables[1]).Select(i => i.GetUniqueId()));

			var selection = Resolve<CategorySelectionController>();
			var light = available.GetVariantGroups(Category.Technology, Subcategory.Light).Single();
			Assert.Throws<InvalidOperationException>(() => selection.SetVariantGroup(light));
			Assert.Throws<InvalidOperationException>(() => selection.SetItemPrefab(available.GetItemPrefabs(light).Single()));
		}

		[Fact]
		public void AnItemsVariantsAreTheItemsOfItsGroup()
		{
			var items = Resolve<ItemController>();
			var chair = Await(items.GetPrefab(2001));
			Assert.Equal(new Vector3(0.45f, 0.9f, 0.5f), chair.GetGameObject().GetComponent<BoxCollider>().size);
			Assert.Equal(new[] { 2001, 2002 }, items.GetVariants(chair).Select(i => i.GetUniqueId()));
			Assert.Equal(new[] { 2001, 2002 }, Resolve<TableSeatVariantController>().GetAllSeats().Select(i => i.GetUniqueId()));
		}

		[Fact]
		public void AnUnknownItemOrKeyLoadsNothing()
		{
			Assert.Null(Await(Resolve<ItemController>().GetPrefab(9999)));
			Assert.Null(Await(Resolve<PrefabRepository>().LoadAddressableItemPrefab(new AddressableItemPrefab { AddressableKey = "Items/Unknown" })));
		}
	}
}
