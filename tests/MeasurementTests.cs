using MessagePack;
using MessagePack.Formatters;
using MessagePack.Formatters.Systems.Persistence.MessagePacks;
using MessagePack.Resolvers;
using MessagePack.Unity;
using Systems.Persistence.MessagePacks;
using TMPro;
using UnityEngine;
using Xunit;

namespace Galmeno.Tests
{
	// J31: measurement lines and labels. MeasurementManager, LabelManager and WallMeasurementManager wait for
	// CameraSystem, DoUndoManager, SelectionManager, CursorSystem and Colors (issues 7, 9, 10, 12, 16).
	public class MeasurementTests
	{
		// The Label prefab (Resources/Prefabs/Label) as LabelManager uses it: a Label with an input field inside.
		internal static GameObject LabelPrefab()
		{
			var go = new GameObject("Label", typeof(RectTransform));
			go.AddComponent<UI.Label>();
			new GameObject("InputField", typeof(RectTransform), typeof(TMP_InputField)).transform.SetParent(go.transform, false);
			Placeholders.Fill(go);
			return go;
		}

		[Fact]
		public void ALabelIsSavedWithItsTextAndPosition()
		{
			var label = Object.Instantiate(LabelPrefab()).GetComponent<UI.Label>();
			label.transform.position = new Vector3(2, 10, 3);
			label.GetComponentInChildren<TMP_InputField>().text = "Bühne";
			var options = MessagePackSerializerOptions.Standard.WithResolver(CompositeResolver.Create(
				new IMessagePackFormatter[] { new LabelMessagePackFormatter() }, new IFormatterResolver[] { UnityResolver.Instance, BuiltinResolver.Instance }));

			var saved = MessagePackSerializer.Deserialize<LabelMessagePack>(MessagePackSerializer.Serialize(new LabelMessagePack(label), options), options);

			Assert.Equal(("Bühne", new Vector3(2, 10, 3)), (saved.text, saved.position));
			Assert.Equal("Bühne", label.Text);
		}
	}
}
