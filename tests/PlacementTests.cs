using System;
using System.Linq;
using DragSelection.Rx;
using Infrastructure.Layers;
using Main.Galmeno.Manager.Region;
using Manager;
using Systems.ExitPaths.RuleSet;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Zenject;
using Item = Main.Galmeno.Application.Model.Behaviour.Item;

namespace Galmeno.Tests
{
	// J4-J9: placing, filling by the seating rules, deleting, selecting and grouping, moving and rotating items in the
	// top view of the started program: clicks and drags on its drag panel, keys and toolbar buttons.
	public class PlacementTests : IDisposable
	{
		// the seating rules of a region (the rule set assets are not in the repo): rows along X, an aisle after 10 seats
		static readonly RulesX Rows = new RulesX { OffsetBetweenItemsX = 0.05f, OffsetBetweenItemsZ = 0.7f, FirstIntervalX = 10, SpaceXAfterFirstInterval = 1.2f };
		const float ChairX = 0.45f, ChairZ = 0.5f; // the catalogue's banquet chair

		readonly DiContainer c = TestScene.Start();
		readonly PlacementManager placement;
		readonly InstanceManager instances;
		readonly SelectionManager selection;
		readonly GameObject panel = GameObject.Find("DragSelectionHandler");

		public PlacementTests()
		{
			placement = c.Resolve<PlacementManager>();
			instances = c.Resolve<InstanceManager>();
			selection = c.Resolve<SelectionManager>();
			// the Festsaal has no region of its own: it gets the first rule set
			c.Resolve<RuleSetsContainer>().RuleSetsCountries = new[] { RuleSets(ExposedRegionID.AUT_W, Rows), RuleSets(ExposedRegionID.D_NRW, new RulesX()) };
			RoomTests.Choose("Festsaal");
		}

		public void Dispose() => TestScene.Clear();

		static RuleSetCountryContainer RuleSets(ExposedRegionID region, RulesX rows)
		{
			var set = ScriptableObject.CreateInstance<RuleSet>();
			(set.RegionIDForRuleset, set.RulesX) = (region, rows);
			var country = ScriptableObject.CreateInstance<RuleSetCountryContainer>();
			country.RuleSetsCounties = new[] { set };
			return country;
		}

		void ChooseChair()
		{
			GameObject.Find("SubcategoryDropdown").GetComponent<TMP_Dropdown>().value = 0; // Stühle für Tische
			GameObject.Find("ItemPrefabDropdown").GetComponent<TMP_Dropdown>().value = 1; // Classic
			for (int i = 0; i < 100 && !placement.IsPlacing; i++)
				EngineLoop.RunFrame();
		}

		void Click(float x, float z, bool shift = false)
		{
			if (shift)
				Input.Hold(KeyCode.LeftShift);
			TestScene.ClickPlan(x, z);
			Input.Release(KeyCode.LeftShift);
			EngineLoop.RunFrames(10); // each await of the loading chain takes a frame
		}

		// a drag on the plan; the key (if any) is held from before the release to after it
		void Drag(float x0, float z0, float x1, float z1, KeyCode holdToRelease = KeyCode.None)
		{
			var e = new PointerEventData(EventSystem.current) { position = TestScene.Plan(x0, z0), pressPosition = TestScene.Plan(x0, z0) };
			ExecuteEvents.Execute(panel, e, ExecuteEvents.pointerDownHandler);
			ExecuteEvents.Execute(panel, e, ExecuteEvents.beginDragHandler);
			e.position = TestScene.Plan(x1, z1);
			e.dragging = true;
			Input.MoveMouse(e.position);
			ExecuteEvents.Execute(panel, e, ExecuteEvents.dragHandler);
			if (holdToRelease != KeyCode.None)
				Input.Hold(holdToRelease);
			ExecuteEvents.Execute(panel, e, ExecuteEvents.pointerUpHandler);
			ExecuteEvents.Execute(panel, e, ExecuteEvents.endDragHandler);
			Input.Release(holdToRelease);
			EngineLoop.RunFrames(30);
		}

		void Key(KeyCode key, params KeyCode[] modifiers)
		{
			Array.ForEach(modifiers, Input.Hold);
			Input.Press(key);
			EngineLoop.RunFrames(2);
			Array.ForEach(modifiers, Input.Release);
		}

		// Ctrl and the key (undo, redo), then frames until the room is rebuilt with the count of items (or 2 s went by)
		void Ctrl(KeyCode key, int count)
		{
			Key(key, KeyCode.LeftControl);
			for (var until = DateTime.Now.AddSeconds(2); instances.Count() != count && DateTime.Now < until;)
				EngineLoop.RunFrame();
			EngineLoop.RunFrames(5);
			Assert.Equal(count, instances.Count());
		}

		// places chairs at the points, then stops placing
		Item[] Chairs(params float[] xz)
		{
			ChooseChair();
			for (int i = 0; i < xz.Length; i += 2)
				Click(xz[i], xz[i + 1]);
			Key(KeyCode.Escape);
			return instances.AllItems.ToArray();
		}

		static void Near(Vector3 expected, Item item) => Assert.True(Vector3.Distance(expected, item.transform.position) < 1e-3f, $"{item.transform.position}");

		[Fact]
		public void AClickPlacesTheChosenItemOnTheFloorButNotOntoAnotherItem()
		{
			ChooseChair();
			Assert.True(placement.IsPlacing);
			Input.MoveMouse(TestScene.Plan(2, 3));
			EngineLoop.RunFrame();
			Near(new Vector3(2, 0, 3), placement.ObjectGizmo.GetComponent<Item>()); // the gizmo follows the cursor
			Click(2, 3);
			Near(new Vector3(2, 0, 3), instances.AllItems.Single());
			Click(2.2f, 3.1f); // overlaps the first chair
			Click(20, 3); // off the floor
			Assert.Single(instances.AllItems);
			Key(KeyCode.Escape);
			Assert.False(placement.IsPlacing);
		}

		[Fact]
		public void DraggingAnAreaFillsItWithRowsByTheRegionsRules()
		{
			ChooseChair();
			GameObject.Find("RowsXRulesToggle").GetComponent<Toggle>().isOn = true;
			Drag(-8, -5, 2, 1); // 10 m x 6 m
			var items = instances.AllItems.ToArray();
			var xs = items.Select(i => i.transform.position.x).Distinct().OrderBy(x => x).ToArray();
			var zs = items.Select(i => i.transform.position.z).Distinct().OrderBy(z => z).ToArray();
			Assert.Equal(xs.Length * zs.Length, items.Length);
			for (int i = 1; i < xs.Length; i++) // the free space between seats, and an aisle after every 10th seat
				Assert.Equal(i % Rows.FirstIntervalX == 0 ? Rows.SpaceXAfterFirstInterval : Rows.OffsetBetweenItemsX, xs[i] - xs[i - 1] - ChairX, 3);
			for (int i = 1; i < zs.Length; i++)
				Assert.Equal(Rows.OffsetBetweenItemsZ, zs[i] - zs[i - 1] - ChairZ, 3);
			// the rows and seats fill the area: one more would not fit
			Assert.InRange(xs[^1] - xs[0] + ChairX, 10 - ChairX - Rows.OffsetBetweenItemsX, 10);
			Assert.InRange(zs[^1] - zs[0] + ChairZ, 6 - ChairZ - Rows.OffsetBetweenItemsZ, 6);
		}

		[Fact]
		public void FillingMoreThanAHundredItemsAsksFirst()
		{
			ChooseChair(); // no rules: the chairs stand side by side
			Drag(-8, -5, 2, 1);
			Assert.Empty(instances.AllItems);
			var dialog = GameObject.Find("DialogsCanvas").GetComponentInChildren<Plugins.Spaghetti.GalreVik.UI.Notifications.Types.YesNoDialog>();
			ExecuteEvents.Execute(dialog.YesButton.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
			EngineLoop.RunFrames(10);
			Assert.Equal(22 * 11, instances.Count()); // 10 m / 0.45 m and 6 m / 0.5 m, chair to chair
		}

		[Fact]
		public void DeleteRemovesTheSelectionAndCanBeUndoneAndTheToolbarClearsTheRoom()
		{
			var chairs = Chairs(0, 0, 2, 0);
			Click(0, 0);
			Key(KeyCode.Delete);
			Assert.Equal(new[] { chairs[1] }, instances.AllItems);
			Ctrl(KeyCode.Z, 2); // the state before the deletion
			Ctrl(KeyCode.Y, 1);
			Ctrl(KeyCode.Y, 1); // nothing more to redo

			GameObject.Find("ToolsUISystem/DeleteButton").GetComponent<Button>().onClick.Invoke();
			EngineLoop.RunFrame();
			var dialog = GameObject.Find("DialogsCanvas").GetComponentInChildren<Plugins.Spaghetti.GalreVik.UI.Notifications.Types.YesNoDialog>();
			ExecuteEvents.Execute(dialog.YesButton.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
			Assert.Empty(instances.AllItems);
		}

		[Fact]
		public void SelectingOneMemberOfAGroupSelectsTheGroup()
		{
			var chairs = Chairs(0, 0, 2, 0, 4, 0);
			Click(0, 0);
			Click(2, 0, shift: true);
			Assert.Equal(2, selection.Count);
			Key(KeyCode.G, KeyCode.LeftControl);
			Click(10, 5); // the empty floor
			Assert.Equal(0, selection.Count);
			Click(2, 0);
			Assert.Equal(new[] { chairs[0], chairs[1] }.OrderBy(i => i.InstanceID), selection.SelectedItems().OrderBy(i => i.InstanceID));
			Key(KeyCode.G, KeyCode.LeftShift, KeyCode.LeftControl); // ungroups
			Click(10, 5);
			Click(2, 0);
			Assert.Equal(new[] { chairs[1] }, selection.SelectedItems());
		}

		[Fact]
		public void DraggingMovesTheSelectionAndACollisionPutsItBack()
		{
			var chairs = Chairs(0, 0, 3, 0);
			Drag(0, 0, 1, -2);
			Near(new Vector3(1, 0, -2), chairs[0]);
			Drag(1, -2, 3.1f, 0.1f); // onto the other chair
			Near(new Vector3(1, 0, -2), chairs[0]);
		}

		[Fact]
		public void GroupingOneItemDoesNothingAndDoesNotBlockAGroupWithIt()
		{
			string[] Texts() => GameObject.Find("DialogsCanvas").GetComponentsInChildren<Text>().Select(t => t.text).ToArray();
			Chairs(0, 0, 2, 0);
			Click(0, 0);
			Key(KeyCode.G, KeyCode.LeftControl);
			Assert.DoesNotContain("Gruppe wurde erstellt.", Texts());
			Click(2, 0, shift: true);
			Key(KeyCode.G, KeyCode.LeftControl);
			Assert.Contains("Gruppe wurde erstellt.", Texts());
			Assert.DoesNotContain(Texts(), t => t.Contains("bereits in einer Gruppe"));
			Click(10, 5); // the empty floor
			Click(0, 0);
			Assert.Equal(2, selection.Count);
		}

		[Fact]
		public void ReleasingADragWhileHoldingTheCameraKeyStillPutsTheItemDown()
		{
			var chair = Chairs(0, 0).Single();
			var layers = chair.GetComponentsInChildren<Collider>().Select(k => k.gameObject.layer).ToArray();
			Drag(0, 0, 1, -2, holdToRelease: KeyCode.Space);
			Near(new Vector3(1, 0, -2), chair);
			Assert.Equal(layers, chair.GetComponentsInChildren<Collider>().Select(k => k.gameObject.layer));
			Ctrl(KeyCode.Z, 1);
			Near(Vector3.zero, instances.AllItems.Single());
		}

		[Fact]
		public void TheRotateButtonTurnsTheSelectionByItsStep()
		{
			var chair = Chairs(0, 0).Single();
			Click(0, 0);
			var rotate = GameObject.Find("ToolsUISystem/RotateRight");
			ExecuteEvents.Execute(rotate, new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);
			ExecuteEvents.Execute(rotate, new PointerEventData(EventSystem.current), ExecuteEvents.pointerUpHandler);
			Assert.Equal(15f, chair.transform.eulerAngles.y, 3);
		}

		[Fact] // the catalogue's modular stage element, a chair placed on it, sizes typed into its detail view
		public void TheModularSizeFieldsResizeTheItemAndLeaveTheItemsOnItInPlace()
		{
			void Choose(string dropdown, string option)
			{
				var d = GameObject.Find(dropdown).GetComponent<TMP_Dropdown>();
				d.value = d.options.FindIndex(o => o.text == option);
			}
			void Type(string field, string text)
			{
				var go = GameObject.Find("DetailItemViewUISystem/ModularSize/" + field);
				go.GetComponent<InputField>().Select();
				go.GetComponent<InputField>().text = text;
				ExecuteEvents.Execute(go, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
			}
			Choose("CategoryDropdown", "Technik");
			Choose("SubcategoryDropdown", "Bühnen");
			Choose("ItemPrefabDropdown", "modular 1 × 1 m");
			for (int i = 0; i < 100 && !placement.IsPlacing; i++)
				EngineLoop.RunFrame();
			Click(1, 0);
			Key(KeyCode.Escape);
			Choose("CategoryDropdown", "Mobiliar");
			var (stage, chair) = (instances.AllItems.Single(), Chairs(1.3f, 0)[1]);
			var right = new PointerEventData(EventSystem.current) { position = TestScene.Plan(0.8f, 0), button = PointerEventData.InputButton.Right };
			ExecuteEvents.Execute(panel, right, ExecuteEvents.pointerDownHandler);
			ExecuteEvents.Execute(panel, right, ExecuteEvents.pointerUpHandler);
			Assert.NotNull(GameObject.Find("DetailItemViewUISystem/ItemDetailView")); // open (a found object is an active one)

			Type("ModularSizeX", "3");
			Type("ModularSizeY", "2");
			Type("ModularSizeX", "breit"); // no number: the last size comes back
			Assert.Equal((new Vector3(3, 1, 2), "3"), (stage.transform.localScale, GameObject.Find("ModularSizeX").GetComponent<InputField>().text));
			Assert.Equal((stage.transform, Vector3.one), (chair.transform.parent, chair.transform.lossyScale));
			Near(new Vector3(1.3f, 0.4f, 0), chair);
		}

		[Fact] // J10
		public void CopyThenPasteOfTwoItemsAddsTwoCopiesAtThePastePoint()
		{
			Chairs(0, 0, 2, 0);
			Click(0, 0);
			Click(2, 0, shift: true);
			Key(KeyCode.C, KeyCode.LeftControl);
			Input.MoveMouse(TestScene.Plan(5, 4));
			Key(KeyCode.V, KeyCode.LeftControl);
			EngineLoop.RunFrames(10);
			Input.Press(KeyCode.Mouse0); // the click that places the copies
			EngineLoop.RunFrames(10);
			var copies = instances.AllItems.Skip(2).OrderBy(i => i.transform.position.x).ToArray();
			Assert.Equal(2, copies.Length);
			Near(new Vector3(4, 0, 4), copies[0]); // centred on the paste point
			Near(new Vector3(6, 0, 4), copies[1]);
		}

		[Fact]
		public void ARoomsRegionPicksItsRuleSetAndAnUnknownOneTheFirst()
		{
			Assert.Equal(Rows.FirstIntervalX, placement.activeRuleSet.RulesX.FirstIntervalX);
			var regions = c.Resolve<RegionManager>();
			Assert.Equal(ExposedRegionID.D_TÜ, regions.CreateRegionInfo("D_TÜ").Region); // the old name form
			Assert.Equal(ExposedRegionID.AUT_W, regions.CreateRegionInfo("Mars / Olymp").Region);
			Assert.Equal(ExposedRegionID.AUT_W, placement.activeRuleSet.RegionIDForRuleset);
		}

		[Fact] // J39: the avatar is teleported by Ctrl and a click on the plan, but not onto an area that prohibits it
		public void CtrlClickTeleportsTheAvatarButNotOntoAProhibitedArea()
		{
			var avatar = c.Resolve<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().transform;
			var stage = new GameObject("Stage") { layer = (int)Layer.Placeable }.AddComponent<BoxCollider>();
			(stage.transform.position, stage.size) = (new Vector3(-8, 0, 0), new Vector3(4, 0.2f, 4));
			stage.gameObject.AddComponent<DragSelection.Rx.Events.ProhibitTeleport>();
			Input.Hold(KeyCode.LeftControl);
			Click(3, 4);
			var there = avatar.position;
			Click(-8, 0);
			Input.Release(KeyCode.LeftControl);
			Assert.Equal((3f, 4f), ((float)Math.Round(there.x, 1), (float)Math.Round(there.z, 1)));
			Assert.Equal(there, avatar.position);
		}
	}
}
