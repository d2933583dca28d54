/*
 * Shows and edits the Chroma component of the selected item. Bind wires two sliders and four text
 * fields to the component's setters, and UpdateVisibility copies the component's current values
 * back into those controls. The four text fields share one tiling-and-offset setter, chosen by
 * index, and each text edit is followed by a refresh from the component; slider edits are not.
 */
using System;
using System.Collections.Generic;
using Model.Behaviour;
using Plugins.Spaghetti.GalreVik.Util.Parser;
using TMPro;

using Main.Galmeno.Application.Model.Behaviour;
using UnityEngine.UI.Extensions;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions.ColorPicker;

namespace Systems.DetailItemSubViews
{
	public class ChromaDetailSubView : DetailItemSubView
	{
		// Slider
		public Slider ChromaThreshold;

		public Slider ChromaSmoothness;

		// Input

		public TMP_InputField ChromaTilingX;
		public TMP_InputField ChromaTilingY;
		public TMP_InputField ChromaOffsetX;
		public TMP_InputField ChromaOffsetY;

		/// <summary>
		/// The type argument is ignored; the base check always runs against Chroma.
		/// </summary>
		public override bool CheckVisibility<T>(Item _item)
		{
			return base.CheckVisibility<Chroma>(_item);
		}

		public override bool NeedsColorPicker(Item item, ColorPickerControl cpc)
		{
			// Seeds the picker with the chroma colour before returning true.
			cpc.CurrentColor = item.GetComponent<Chroma>().GetColor();
			return true;
		}

		public override void Bind()
		{
			{
				Bind(ChromaThreshold).To((System.Action<float>)(f => { item.GetComponent<Chroma>().SetThreshold(f); }));
				Bind(ChromaSmoothness).To((System.Action<float>)(f => { item.GetComponent<Chroma>().SetSmoothing(f); }));

				// Indices 0 to 3 select tiling X, tiling Y, offset X and offset Y, matching the
				// four getters read back in UpdateVisibility.
				Bind(ChromaTilingX).To((System.Action<string>)(s =>
				{
					item.GetComponent<Chroma>().SetChromaTilingOffsetVector(0, Parse.Float(s));
					UpdateVisibility(item, previewItems);
				}));
				Bind(ChromaTilingY).To((System.Action<string>)(s =>
				{
					item.GetComponent<Chroma>().SetChromaTilingOffsetVector(1, Parse.Float(s));
					UpdateVisibility(item, previewItems);
				}));
				Bind(ChromaOffsetX).To((System.Action<string>)(s =>
				{
					item.GetComponent<Chroma>().SetChromaTilingOffsetVector(2, Parse.Float(s));
					UpdateVisibility(item, previewItems);
				}));
				Bind(ChromaOffsetY).To((System.Action<string>)(s =>
				{
					item.GetComponent<Chroma>().SetChromaTilingOffsetVector(3, Parse.Float(s));
					UpdateVisibility(item, previewItems);
				}));
			}
		}

		public override void UpdateVisibility(Item _item, List<Item> previewItems)
		{
			base.UpdateVisibility(_item, previewItems);

			Chroma chroma = item.GetComponent<Chroma>();
			ChromaThreshold.value = chroma.GetThreshold();
			ChromaSmoothness.value = chroma.GetSmoothing();

			// Writing the text back through Parse.ToString replaces the typed text with the stored
			// value in Parse's format.
			ChromaTilingX.text = Parse.ToString(chroma.GetTilingX());
			ChromaTilingY.text = Parse.ToString(chroma.GetTilingY());
			ChromaOffsetX.text = Parse.ToString(chroma.GetOffsetX());
			ChromaOffsetY.text = Parse.ToString(chroma.GetOffsetY());
		}
	}
}
