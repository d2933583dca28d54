using System;
using System.Linq;
using Cysharp.Threading.Tasks;
using ECS.Systems;
using Main.Galmeno.Application.Model.Behaviour;
using Manager;
using Model.Behaviour;
using Model.Behaviour.TableUtilities;
using Systems;
using Systems.DetailItemSubViews;
using Systems.Persistence.MessagePacks;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Galmeno.Tests
{
	// J15-J17: seats, cutlery and counts of tables placed in the started program (round table 1001, rectangular 1002, chair 2001).
	public class TableTests : IDisposable
	{
		readonly DiContainer c = TestScene.Start();

		public void Dispose() => TestScene.Clear();

		static T Await<T>(UniTask<T> task) => Await(task.AsTask());

		static T Await<T>(System.Threading.Tasks.Task<T> t)
		{
			for (int i = 0; i < 100 && !t.IsCompleted; i++)
				EngineLoop.RunFrame();
			return t.Result;
		}

		Table Selected(int id)
		{
			var item = Await(c.Resolve<LifecycleManager>().Create(id));
			c.Resolve<SelectionManager>().Select(item);
			c.Resolve<DetailViewSystem>().Show(item);
			return item.GetComponent<Table>();
		}

		void SetSeats(int count) => Await(c.Resolve<PlacementManager>().SetSeatCountTo(count).AsTask().ContinueWith(t => t.Exception));

		string Shown() => string.Join("|", GameObject.Find("DialogsCanvas").GetComponentsInChildren<TMPro.TMP_Text>().Select(t => t.text)
			.Concat(GameObject.Find("DialogsCanvas").GetComponentsInChildren<Text>().Select(t => t.text)));

		TableDetailSubView SubView() => c.Resolve<DetailViewSystem>().ItemViewUISystem.GetComponentInChildren<TableDetailSubView>(true);

		static void Type(GameObject go, string text)
		{
			var field = go.GetComponent<TMPro.TMP_InputField>();
			field.text = text;
			field.onEndEdit.Invoke(text);
		}

		[Fact]
		public void TypedSeatCountSpawnsSeatsOnTheRoundTablesCircleAndFewerRemoveSeats()
		{
			var table = Selected(1001);
			var input = SubView().SeatCountInput.gameObject;
			Type(input, "8");
			EngineLoop.RunFrames(100);
			Assert.Equal(8, table.Seats.Count);
			var radius = table.GetComponent<SpawnSeatsCircular>().Radius;
			Assert.All(table.Seats, s => Assert.Equal(radius, Vector3.Distance(s.transform.position, table.transform.position), 3));
			Assert.Equal(0f, Vector3.Angle(table.Seats[2].transform.position - table.transform.position, Vector3.forward), 1);

			Type(input, "6");
			EngineLoop.RunFrames(100);
			Assert.Equal(6, table.Seats.Count);
			Assert.Equal(6, UnityEngine.Object.FindObjectsOfType<TableSeat>().Length);
			c.Resolve<DetailViewSystem>().Show(table.GetComponent<Item>()); // the detail view opens again on the seated table
			Assert.True(SubView().gameObject.activeSelf);
		}

		[Fact]
		public void RectangularTableSharesSeatsBetweenItsLongAndShortSides()
		{
			var table = Selected(1002);
			SetSeats(5);
			var s = table.GetComponent<SpawnSeatsRectangular>();
			// three along the long sides (two on one), two at the ends
			Assert.Equal(3, table.Seats.Count(x => Mathf.Abs(Mathf.Abs(x.transform.position.z) - s.LengthZ / 2) < 0.01f));
			Assert.Equal(2, table.Seats.Count(x => Mathf.Abs(Mathf.Abs(x.transform.position.x) - s.LengthX / 2) < 0.01f));
		}

		[Fact]
		public void SeatCountsOverTheTablesMaximumAreRefused()
		{
			var round = Selected(1001);
			SetSeats(14);
			Assert.Equal(10, round.Seats.Count);

			c.Resolve<SelectionManager>().DeselectAll();
			var rect = Selected(1002);
			SetSeats(2);
			rect.GetComponent<SpawnSeatsRectangular>().side = SpawnSeatsRectangular.Side.Top;
			SetSeats(8);
			Assert.Equal(2, rect.Seats.Count);
			Assert.Contains("Die gewünschte Anzahl an Stühlen ist zu hoch für diese Seite.", Shown());
		}

		[Fact]
		public void ThePersonToggleSeatsAPersonOnTheSelectedChairAndTakesItAway()
		{
			Selected(2001);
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
			var table = Selected(1001);
			SetSeats(4);
			var toggle = SubView().CutleryToggle;
			toggle.isOn = true;
			EngineLoop.RunFrames(100);
			Assert.Equal(4, table.Cutlery.Count);
			Assert.Equal(table.Seats.Select(s => s.transform.forward.ToString()), table.Cutlery.Select(x => x.transform.forward.ToString()));
			SetSeats(2); // seats changed with cutlery on: still one cutlery per seat
			EngineLoop.RunFrames(100);
			Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<Cutlery>().Length);

			toggle.isOn = false;
			EngineLoop.RunFrames(100);
			Assert.Empty(table.Cutlery);
			Assert.Empty(UnityEngine.Object.FindObjectsOfType<Cutlery>());
		}

		[Fact]
		public void MoreSeatsThanPaxWarnAndTheSeatCountFollowsAddedAndCutSeats()
		{
			c.Resolve<ActiveEvent>().Event.Pax = "10";
			int counted = -1;
			c.Resolve<CountTableSeatSystem>().TableSeatCountChanged().Subscribe(n => counted = n);
			Selected(1001);
			SetSeats(10);
			EngineLoop.RunFrame();
			Assert.Equal(10, counted);
			Assert.DoesNotContain("mehr Sitze", Shown());

			c.Resolve<SelectionManager>().DeselectAll();
			Selected(1002);
			SetSeats(2);
			c.Resolve<CountChecker>().CheckSeatCountAgainstPax();
			EngineLoop.RunFrame();
			Assert.Equal((12, 2), (c.Resolve<CountChecker>().CurrSeatCount, c.Resolve<CountChecker>().CurrTableCount));
			Assert.Equal(12, counted);
			Assert.Contains("Achtung: Sie haben aktuell mehr Sitze platziert als derzeit PAX angegeben.", Shown());
			SetSeats(0); // cutting the rectangular table's seats
			EngineLoop.RunFrames(2);
			Assert.Equal((10, 10), (c.Resolve<CountChecker>().CurrSeatCount, counted));
		}
	}
}
