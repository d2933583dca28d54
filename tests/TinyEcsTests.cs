using System.Collections.Generic;
using Plugins.Spaghetti.GalreVik.TinyECS.Entities;
using Plugins.Spaghetti.GalreVik.TinyECS.Listeners;
using Xunit;

namespace Galmeno.Tests
{
	// J44: the TinyECS entity-component store and its groups.
	public class TinyEcsTests
	{
		struct Seat { public int Number; }
		struct Counted { }
		struct Other { }

		class AddRecorder : IAddListener<Counted, Seat>, IRemoveListener
		{
			public readonly List<int> Added = new List<int>();
			public int Removed;
			public void OnAdd(Entity entity, Counted component1, Seat component2) => Added.Add(component2.Number);
			public void OnRemove(Entity entity) => Removed++;
		}

		[Fact]
		public void GroupReportsEntitiesThatGainBothComponents()
		{
			var recorder = new AddRecorder();
			Group<Counted, Seat>.AddAddListener(recorder);
			Group<Counted, Seat>.AddRemoveListener(recorder);

			var seat = Entity.Create();
			seat.SetComponent(new Seat { Number = 7 });
			Assert.Empty(recorder.Added);
			seat.SetComponent(new Counted());
			var bare = Entity.Create();
			bare.SetComponent(new Seat { Number = 8 });

			Assert.Equal(new[] { 7 }, recorder.Added);
			Assert.Equal(1, Group<Counted, Seat>.Count);
			Assert.True(seat.HasComponents<Counted, Seat>());
			Assert.False(bare.HasComponents<Counted, Seat>());

			seat.DestroyComponent<Counted>();
			Assert.Equal(0, Group<Counted, Seat>.Count);
			Assert.True(recorder.Removed > 0);
		}

		[Fact]
		public void UpdatingAComponentKeepsOneEntryAndTheNewValue()
		{
			Assert.Equal(0, Group<Other, Seat>.Count);
			var entity = Entity.Create();
			entity.SetComponent(new Other());
			entity.SetComponent(new Seat { Number = 1 });
			entity.SetComponent(new Seat { Number = 2 });

			Assert.Equal(1, Group<Other, Seat>.Count);
			Assert.True(Group<Other, Seat>.TryGetIndex(entity, out var index));
			Assert.Equal(2, Group<Other, Seat>.Components2[index].Number);
		}
	}
}
