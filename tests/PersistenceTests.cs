using System;
using System.Collections.Generic;
using MessagePack;
using MessagePack.Formatters.Systems.Persistence.MessagePacks;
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
		static PersistenceTests() => Generated.MessagePackResolvers.RegisterGeneratedResolver(); // as ProjectInstaller registers them

		static Preset NewPreset(string name, float x) => new Preset
		{
			Name = name, SceneFileName = "Saal",
			ItemInformation = { new ItemMessagePack { PrefabID = 1001, FileID = 1, Position = new Vector3(x, 0, 2), Rotation = Quaternion.Euler(0, 90, 0), LocalScale = Vector3.one, Enabled = true },
				new ItemMessagePack { PrefabID = 2001, FileID = 2, ParentFileID = 1, Position = new Vector3(x + 1, 0, 2) } },
			LabelList = { new LabelMessagePack { text = "Bühne", position = new Vector3(x, 0, 5) } },
			LineList = { new LineMessagePack { start = Vector3.zero, end = new Vector3(x, 0, 0) } },
			LightSettingsInformation = new LightSetting(0.5f, 0.2f, 0.8f, true, false),
			TableList = { new TableGroupMessagePack { FileID = 1, TableMessagePacks = new[] { new TableMessagePack { distribution = 0.5f, offset = 1f } } } },
			TableSeatList = { new TableSeatGroupMessagePack { FileID = 1, TableSeatMessagePacks = new[] { new TableSeatMessagePack { personIndex = 2 } } } },
		};

		[Fact]
		public void AProjectWithEventPresetsAndBoxRoomComesBackUnchanged()
		{
			var box = new Box { FileName = "hall.box", Json = "{}", Name = "Hall" };
			box.AddTexture(new BinaryFileDescriptor { FileName = "floor.png", Bytes = new byte[] { 1, 2, 3 } });
			var project = new Project(new Systems.Persistence.MessagePacks.Event { CustomerName = "Muster AG", DateFrom = "07.03.2024", Pax = "120" },
				new Dictionary<string, Preset> { ["Gala_Saal"] = NewPreset("Gala", 3), ["Reihe_Saal"] = NewPreset("Reihe", 7) }, new Dictionary<string, Box> { ["Hall"] = box });
			var read = Serializer.Deserialize<Project>(Serializer.Serialize(project));

			Assert.Equal(("Muster AG", "07.03.2024", "120"), (read.Event.CustomerName, read.Event.DateFrom, read.Event.Pax));
			Assert.Equal(new byte[] { 1, 2, 3 }, read.BoxScenes["Hall"].Textures["floor.png"].Bytes);
			var gala = read.Presets["Gala_Saal"];
			Assert.Equal(("Gala", "Saal", 7f), (gala.Name, gala.RoomName, read.Presets["Reihe_Saal"].LineList[0].end.x));
			Assert.Equal((new Vector3(3, 0, 2), 90f, 1), (gala.ItemInformation[0].Position, MathF.Round(gala.ItemInformation[0].Rotation.eulerAngles.y), gala.ItemInformation[1].ParentFileID));
			Assert.Equal(("Bühne", new Vector3(3, 0, 5)), (gala.LabelList[0].text, gala.LabelList[0].position));
			var light = gala.LightSettingsInformation;
			Assert.Equal((0.5f, 0.2f, 0.8f, true, false), (light.AmbientLightIntensity, light.FillLightIntensity, light.KeyLightIntensity, light.FillLightIsOn, light.KeyLightIsOn));
			Assert.Equal((0.5f, 1f, 2), (gala.TableList[0].TableMessagePacks[0].distribution, gala.TableList[0].TableMessagePacks[0].offset, gala.TableSeatList[0].TableSeatMessagePacks[0].personIndex));
		}

		[Fact]
		public void APresetIsWrittenAndReadByItsGeneratedFormatter()
		{
			Assert.IsType<PresetFormatter>(MessagePackSerializer.DefaultOptions.Resolver.GetFormatter<Preset>());
			byte[] bytes = Serializer.Serialize(NewPreset("Gala", 3));
			Assert.Equal(0xdc, bytes[0]); // the generated formatter's array of 21 members (array 16)
			Assert.Equal((byte)21, bytes[2]);
			Assert.Equal("Gala", Serializer.Deserialize<Preset>(bytes).Name);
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
