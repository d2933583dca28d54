using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Controller.Items;
using Controller.Repositories.Prefabs;
using Cysharp.Threading.Tasks;
using Infrastructure.Enums.Categories;
using Infrastructure.IModel;
using Presentation.View;
using TMPro;
using UniRx;
using UnityEngine;
using Xunit;
using Zenject;
using Object = UnityEngine.Object;

namespace Galmeno.Tests
{
	// J3: the item catalogue (the shipped data file) browsed in the item selection view, through the item controllers.
	public class ItemCatalogueTests : IDisposable
	{
		readonly DiContainer c = TestScene.Start();
		readonly SelectItemPrefabView view = Object.FindObjectOfType<SelectItemPrefabView>();

		public void Dispose() => TestScene.Clear();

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
			c.Resolve<CategorySelectionController>().SelectedItemPrefabChanged().Subscribe(chosen.Add);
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
			EngineLoop.RunFrames(5); // the chosen item loads (xunit waits for the program's async void calls)

			Assert.Equal(2002, chosen.Last().GetUniqueId());
			Assert.Equal("Bankettstühle", chosen.Last().GetVariantGroup().GetGroupName());
			var light = c.Resolve<IAvailableItemPrefabController>().GetVariantGroups(Category.Technology, Subcategory.Light).Single();
			Assert.Throws<InvalidOperationException>(() => c.Resolve<CategorySelectionController>().SetVariantGroup(light)); // not of the chosen subcategory
		}

		[Fact]
		public void AnUnknownItemOrKeyLoadsNothing()
		{
			Assert.Null(Await(c.Resolve<ItemController>().GetPrefab(9999)));
			Assert.Null(Await(c.Resolve<PrefabRepository>().LoadAddressableItemPrefab(new AddressableItemPrefab { AddressableKey = "Items/Unknown" })));
		}
	}
}
