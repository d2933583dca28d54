using System;
using System.Linq;
using ECS.Systems;
using Main.Galmeno.Application.Model.Behaviour;
using Manager;
using Model.Behaviour;
using Model.Behaviour.TableUtilities;
using Systems;
using Systems.DetailItemSubViews;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Galmeno.Tests
{
	// J15-J17: seats, cutlery and counts of tables placed by clicks on the plan of the started program and opened with a right click.
	public class TableTests : IDisposable
	{
		readonly DiContainer c = TestScene.Start();

		public TableTests() => RoomTests.Choose("Festsaal");

		public void Dispose() => TestScene.Clear();

		// places the item by a click on the plan at (x, 0) and opens its detail view with a right click (alone: a click on the
		// empty floor deselects first); a table's variant group is chosen first
		Table Placed(string item, float x = 0, string group = null)
		{
			TestScene.Select("SelectItemPrefabView/SubcategoryDropdown", group == null ? "Stühle für Tische" : "Tische");
			if (group != null)
				TestScene.Select("SelectItemPrefabView/VariantGroupDropdown", group);
			TestScene.Place("Mobiliar", group == null ? "Stühle für Tische" : "Tische", item, x, 0);
			TestScene.ClickPlan(10, 8);
			TestScene.ClickPlan(x, 0, right: true);
			return c.Resolve<InstanceManager>().AllItems.Last().GetComponent<Table>();
		}
		Table Round(float x = 0) => Placed("Ø 180 cm", x, "Runde Tische");
		Table Rect(float x = 0) => Placed("200 × 80 cm", x, "Eckige Tische");

		string Shown() => string.Join("|", GameObject.Find("DialogsCanvas").GetComponentsInChildren<TMPro.TMP_Text>().Select(t => t.text)
			.Concat(GameObject.Find("DialogsCanvas").GetComponentsInChildren<Text>().Select(t => t.text)));

		TableDetailSubView SubView() => c.Resolve<DetailViewSystem>().ItemViewUISystem.GetComponentInChildren<TableDetailSubView>(true);

		// types the count into the open detail view's seat field
		void Seats(int count)
		{
			var field = SubView().SeatCountInput;
			field.text = count.ToString();
			field.onEndEdit.Invoke(field.text);
			EngineLoop.RunFrames(100);
		}

		[Fact]
		public void TypedSeatCountSpawnsSeatsOnTheRoundTablesCircleAndFewerRemoveSeats()
		{
			var table = Round();
			Seats(8);
			Assert.Equal(8, table.Seats.Count);
			var radius = table.GetComponent<SpawnSeatsCircular>().Radius;
			Assert.All(table.Seats, s => Assert.Equal(radius, Vector3.Distance(s.transform.position, table.transform.position), 3));
			Assert.Equal(0f, Vector3.Angle(table.Seats[2].transform.position - table.transform.position, Vector3.forward), 1);

			Seats(6);
			Assert.Equal(6, table.Seats.Count);
			Assert.Equal(6, UnityEngine.Object.FindObjectsOfType<TableSeat>().Length);
			TestScene.ClickPlan(10, 8, right: true); // closed on the empty floor, the detail view opens again on the seated table
			TestScene.ClickPlan(0, 0, right: true);
			Assert.True(c.Resolve<DetailViewSystem>().ItemViewUISystem.ItemDetailView.activeSelf);
		}

		[Fact]
		public void RectangularTableSharesSeatsBetweenItsLongAndShortSides()
		{
			var table = Rect();
			Seats(5);
			var s = table.GetComponent<SpawnSeatsRectangular>();
			// three along the long sides (two on one), two at the ends
			Assert.Equal(3, table.Seats.Count(x => Mathf.Abs(Mathf.Abs(x.transform.position.z) - s.LengthZ / 2) < 0.01f));
			Assert.Equal(2, table.Seats.Count(x => Mathf.Abs(Mathf.Abs(x.transform.position.x) - s.LengthX / 2) < 0.01f));
		}

		[Fact]
		public void SeatCountsOverTheTablesMaximumAreRefused()
		{
			var round = Round(-4);
			Seats(14);
			Assert.Equal(10, round.Seats.Count);

			var rect = Rect(4);
			Seats(2);
			SubView().RectangularSeatSideDD.value = (int)SpawnSeatsRectangular.Side.Top;
			Seats(8);
			Assert.Equal(2, rect.Seats.Count);
			Assert.Contains("Die gewünschte Anzahl an Stühlen ist zu hoch für diese Seite.", Shown());
		}

		[Fact]
		public void ThePersonToggleSeatsAPersonOnTheSelectedChairAndTakesItAway()
		{
			Placed("Classic");
			var chair = UnityEngine.Object.FindObjectOfType<TableSeat>();
			var toggle = c.Resolve<DetailViewSystem>().ItemViewUISystem.GetComponentInChildren<SeatDetailSubView>(true).PersonToggle;
			toggle.isOn = true;
			Assert.Equal(1, chair.PersonOnIndex()); // child 0 of the people prefab is "nobody"
			toggle.isOn = false;
			Assert.Equal(0, chair.PersonOnIndex());
		}

		[Fact]
		public void CutleryToggleSetsOneCutleryPerSeatAndRemovesThem()
		{
			var table = Round();
			Seats(4);
			var toggle = SubView().CutleryToggle;
			toggle.isOn = true;
			EngineLoop.RunFrames(100);
			Assert.Equal(4, table.Cutlery.Count);
			Assert.Equal(table.Seats.Select(s => s.transform.forward.ToString()), table.Cutlery.Select(x => x.transform.forward.ToString()));
			Seats(2); // seats changed with cutlery on: still one cutlery per seat
			Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<Cutlery>().Length);

			toggle.isOn = false;
			EngineLoop.RunFrames(100);
			Assert.Empty(table.Cutlery);
			Assert.Empty(UnityEngine.Object.FindObjectsOfType<Cutlery>());
		}

		[Fact]
		public void MoreSeatsThanPaxWarnAndTheSeatCountFollowsAddedAndCutSeats()
		{
			UnityEngine.Object.FindObjectOfType<UI.Settings.SettingDialogs.ProjectSettingsDialog>(true).PaxInputField.text = "10";
			int counted = -1;
			c.Resolve<CountTableSeatSystem>().TableSeatCountChanged().Subscribe(n => counted = n);
			Round(-4);
			Seats(10);
			Rect(4); // placing checks the seats against the pax: 10 are not more
			Assert.DoesNotContain("mehr Sitze", Shown());
			Seats(2);
			Assert.Equal(12, counted);
			Seats(0); // cutting the rectangular table's seats
			Assert.Equal((10, 10), (c.Resolve<CountChecker>().CurrSeatCount, counted));
			TestScene.Place("Mobiliar", "Stühle für Tische", "Classic", 0, 6); // the 11th seat
			Assert.Contains("Achtung: Sie haben aktuell mehr Sitze platziert als derzeit PAX angegeben.", Shown());
		}

		[Fact]
		public void ARoomChangeRecountsTheSeatsWithoutDoublingThem()
		{
			Round();
			Seats(4);
			var rooms = c.Resolve<Plugins.GalreVik.Scenes.Rooms.RoomSystem>();
			rooms.SetRoom(rooms.Room); // the room set again, with the table standing
			EngineLoop.RunFrames(3);
			Assert.Equal((4, 1), (c.Resolve<CountChecker>().CurrSeatCount, c.Resolve<CountChecker>().CurrTableCount));
		}

		[Fact]
		public void OpeningTwoSelectedTablesKeepsTheSecondTablesDistributionAndOffset()
		{
			Round(-4);
			Seats(4);
			var second = Round(4);
			Seats(4);
			SubView().SeatDistributionSlider.value = 0.5f;
			SubView().SeatOffsetSlider.value = 1f;
			TestScene.ClickPlan(10, 8);
			TestScene.ClickPlan(-4, 0);
			Input.Hold(KeyCode.LeftShift);
			TestScene.ClickPlan(4, 0);
			Input.Release(KeyCode.LeftShift);
			TestScene.ClickPlan(-4, 0, right: true); // both in the detail view, the first shown
			EngineLoop.RunFrames(5);
			Assert.Equal(2, c.Resolve<SelectionManager>().Count);
			var spawner = second.GetComponent<SpawnSeatsCircular>();
			Assert.Equal((0.5f, 1f), (spawner.Distribution, spawner.Offset));
		}

		[Fact]
		public void TooManySeatsForTheChosenSideOfAnEmptyRectangularTableAreRefused()
		{
			var rect = Rect();
			Assert.Empty(rect.Seats);
			SubView().RectangularSeatSideDD.value = (int)SpawnSeatsRectangular.Side.Top;
			EngineLoop.RunFrames(3);
			Seats(8);
			Assert.Empty(rect.Seats);
			Assert.Contains("Die gewünschte Anzahl an Stühlen ist zu hoch für diese Seite.", Shown());
		}
	}
}
