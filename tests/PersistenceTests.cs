using System;
using System.Collections.Generic;
using MessagePack;
using Plugins.GalreVik.BoxImporter;
using Plugins.Spaghetti.GalreVik.BpConnect.GET.Events;
using Plugins.Spaghetti.GalreVik.MessagePacks;
using Plugins.Spaghetti.GalreVik.Util.Serialization;
using Systems.Persistence.MessagePacks;
using UnityEngine;
using Welnotia.Data.Events;
using Xunit;

namespace Galmeno.Tests
{
	// J45: the saving format: generated formatters and resolvers behind Serializer.
	public class PersistenceTests
	{
		// The resolvers as ProjectInstaller registers them (Generated.MessagePackResolvers), no reflection resolver.
		static PersistenceTests() => Generated.MessagePackResolvers.RegisterGeneratedResolver();

		static T RoundTrip<T>(T value) => Serializer.Deserialize<T>(Serializer.Serialize(value));

		[Fact]
		public void EventBoxRoomLightAndLineComeBackUnchanged()
		{
			var ev = RoundTrip(new Systems.Persistence.MessagePacks.Event { CustomerName = "Muster AG", DateFrom = "07.03.2024", Pax = "120" });
			Assert.Equal(("Muster AG", "07.03.2024", "120"), (ev.CustomerName, ev.DateFrom, ev.Pax));

			var box = new Box { FileName = "hall.box", Json = "{}", Name = "Hall" };
			box.AddTexture(new BinaryFileDescriptor { FileName = "floor.png", Bytes = new byte[] { 1, 2, 3 } });
			box = RoundTrip(box);
			Assert.Equal(("hall.box", "Hall"), (box.FileName, box.Name));
			Assert.Equal(new byte[] { 1, 2, 3 }, box.Textures["floor.png"].Bytes);

			var light = RoundTrip(new LightSetting(0.5f, 0.2f, 0.8f, true, false));
			Assert.Equal((0.5f, 0.2f, 0.8f, true, false), (light.AmbientLightIntensity, light.FillLightIntensity, light.KeyLightIntensity, light.FillLightIsOn, light.KeyLightIsOn));

			byte[] line = Serializer.Serialize(new LineMessagePack { start = new Vector3(1, 0, 2), end = new Vector3(4, 0, 6) });
			Assert.Equal(0x92, line[0]);	// the generated formatter's array of 2, each point an array of 3 floats
			Assert.Equal(new Vector3(4, 0, 6), Serializer.Deserialize<LineMessagePack>(line).end);
		}

		[Fact]
		public void BanquetProfiEventsAreReadFromTheirJson()
		{
			byte[] data = MessagePackSerializer.ConvertFromJson("{\"children\":[{\"@ID\":\"17\",\"@Datum\":\"24.12.2024\",\"@Anlass\":\"Feier\",\"@Veranstalter\":\"Muster\",\"@AlvaVo-VA\":\"true\",\"children\":[]}]}");
			var ev = new AlvaVoEvent(MessagePackSerializer.Deserialize<BpEventList>(data).Events[0]);
			Assert.Equal((17, new DateTime(2024, 12, 24), true), (ev.ID, ev.Date, ev.IsAlvaVoEvent));
		}
	}
}
