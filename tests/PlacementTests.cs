using GalreVik.Main.Spaghetti.Regioninfo;
using Main.Galmeno.Manager.Region;
using Plugins.GalreVik.Scenes.Rooms;
using UniRx;
using UnityEngine;
using Xunit;
using Zenject;

namespace Galmeno.Tests
{
	// J5 (rule choice): the room's region picks the seating rule set's ExposedRegionID through RegionManager.
	// PlacementManager and the other placement managers wait on Table, Booth, Rotateable, IRoomScene and more.
	public class PlacementTests
	{
		readonly RoomSystem rooms;
		readonly RegionManager regions;

		public PlacementTests()
		{
			var c = new DiContainer();
			// as ProjectInstaller binds them
			c.BindInterfacesAndSelfTo<RoomSystem>().AsSingle();
			c.BindInterfacesAndSelfTo<RegionManager>().AsSingle();
			rooms = c.Resolve<RoomSystem>();
			regions = c.Resolve<RegionManager>();
		}

		[Fact]
		public void ALoadedRoomKeepsItsRegionAndARoomWithoutOneGetsTheDefault()
		{
			RegionInfo seen = null;
			regions.OnRegionInfoChange.Subscribe(i => seen = i);
			var room = new GameObject("Room").AddComponent<Room>();
			room.RegionInfo = regions.CreateRegionInfo("D / NRW");
			rooms.SetRoom(room);
			Assert.Equal((ExposedRegionID.D_NRW, "Nordrhein-Westfalen", "Deutschland", null), (seen.Region, seen.County.Name, seen.Country.Name, seen.WarningNotice));
			var bare = new GameObject("Bare").AddComponent<Room>();
			rooms.SetRoom(bare);
			Assert.Equal(ExposedRegionID.AUT_W, bare.RegionInfo.Region);
		}

		[Fact]
		public void OldRegionNamesAreReadAndUnknownOnesFallBackToTheDefault()
		{
			Assert.Equal(ExposedRegionID.D_TÜ, regions.CreateRegionInfo("D_TÜ").Region);
			Assert.Equal(ExposedRegionID.AUT_ST, regions.CreateRegionInfo("AUT / ST").Region);
			Assert.Equal(ExposedRegionID.AUT_W, regions.CreateRegionInfo("Mars / Olymp").Region);
		}
	}
}
