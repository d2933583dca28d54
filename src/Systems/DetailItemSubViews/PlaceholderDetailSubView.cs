/*
 * Edits a Placeholder item: three text fields set its scale, and either one button or five buttons
 * load texture images from disk. Bind wires the fields to SetScaleComponentOfPlaceholder with a
 * refresh after each edit. It wires the buttons to the injected file browser, whose callback reads
 * the chosen file and passes its bytes to the placeholder's material at a fixed slot index.
 * SetCubeVisibility picks the buttons: a single one for a non-cube, or five plus a mapping image
 * for a cube.
 */
using System.Collections.Generic;
using System.IO;
using Model.Behaviour;
using Plugins.Spaghetti.GalreVik.Util.FileBrowserSystem;
using Plugins.Spaghetti.GalreVik.Util.FileExtensions;
using Plugins.Spaghetti.GalreVik.Util.Parser;
using TMPro;

using Main.Galmeno.Application.Model.Behaviour;
using UI.DetailView;
using UnityEngine.UI.Extensions;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions.ColorPicker;

using Zenject;

namespace Systems.DetailItemSubViews
{
	public class PlaceholderDetailSubView : DetailItemSubView
	{
		public TMP_InputField ScaleXInput;
		public TMP_InputField ScaleYInput;
		public TMP_InputField ScaleZInput;
		public Button LoadTextureButton;
		public Button LoadTexture0Button;
		public Button LoadTexture1Button;
		public Button LoadTexture2Button;
		public Button LoadTexture3Button;
		public Button LoadTexture4Button;
		public Image CubeMappingImage;

		/// <summary>
		/// Raised with the path and slot instead of applying a texture when SetTexture finds the
		/// file too large; with no subscriber that selection is dropped.
		/// </summary>
		public System.Action<TextureScaleContext, string, int> ShowTextureScalePopup;

		private string fileBrowserPath = "";
		private IFileBrowserSystem fileBrowser;
		private int textureIndex = 0; // that Should only be 0 or up to 5 depending on if it's a cube or not

		[Inject]
		private void Inject(IFileBrowserSystem fileBrowser)
		{
			this.fileBrowser = fileBrowser;
		}

		public override bool CheckVisibility<T>(Item _item)
		{
			return base.CheckVisibility<Placeholder>(_item);
		}

		public override void UpdateVisibility(Item _item, List<Item> previewItems)
		{
			base.UpdateVisibility(_item, previewItems);

			Placeholder placeholder = _item.GetComponent<Placeholder>();

			ScaleXInput.text = Parse.ToString(placeholder.GetScale().x);
			// The Y field shows the z scale and the Z field shows y; Bind writes them back with
			// the same swap.
			ScaleYInput.text = Parse.ToString(placeholder.GetScale().z);
			ScaleZInput.text = Parse.ToString(placeholder.GetScale().y);

			SetCubeVisibility(placeholder.IsCube);
		}

		public override void Bind()
		{
			// Component indices follow SetValueOfVector: the X field writes 0 (x), the Y field
			// writes 2 (z) and the Z field writes 1 (y).
			Bind(ScaleXInput)
				.To(s =>
				{
					SetScaleComponentOfPlaceholder(item, 0, Parse.Float(s));
					UpdateVisibility(item, previewItems);
				});

			Bind(ScaleYInput)
				.To(s =>
				{
					SetScaleComponentOfPlaceholder(item, 2, Parse.Float(s));
					UpdateVisibility(item, previewItems);
				});

			Bind(ScaleZInput)
				.To(s =>
				{
					SetScaleComponentOfPlaceholder(item, 1, Parse.Float(s));
					UpdateVisibility(item, previewItems);
				});

			// Texture for Cube
			LoadTextureButton.OnClickAsObservable().Subscribe(_ => { OpenFileBrowser(item, 0); });

			// Slot indices are fixed per button: the single button and LoadTexture2Button both use
			// 0, and the others use 1, 4, 5 and 2.
			LoadTexture0Button.OnClickAsObservable().Subscribe(_ => { OpenFileBrowser(item, 1); });
			LoadTexture1Button.OnClickAsObservable().Subscribe(_ => { OpenFileBrowser(item, 4); });
			LoadTexture2Button.OnClickAsObservable().Subscribe(_ => { OpenFileBrowser(item, 0); });
			LoadTexture3Button.OnClickAsObservable().Subscribe(_ => { OpenFileBrowser(item, 5); });
			LoadTexture4Button.OnClickAsObservable().Subscribe(_ => { OpenFileBrowser(item, 2); });
		}

		public void SetCubeVisibility(bool isCube)
		{
			LoadTexture0Button.gameObject.SetActive(isCube);
			LoadTexture1Button.gameObject.SetActive(isCube);
			LoadTexture2Button.gameObject.SetActive(isCube);
			LoadTexture3Button.gameObject.SetActive(isCube);
			LoadTexture4Button.gameObject.SetActive(isCube);
			CubeMappingImage.gameObject.SetActive(isCube);

			LoadTextureButton.gameObject.SetActive(!isCube);
		}

		private void SetScaleComponentOfPlaceholder(Item item, int component, float value)
		{
			Placeholder placeholder = item.GetComponent<Placeholder>();
			placeholder.SetScale(SetValueOfVector(component, placeholder.GetScale(), value));
		}

		/// <summary>
		/// Returns orig with one component replaced, e.g. xyz 2, orig (1, 2, 3), value 5 gives (1,
		/// 2, 5); any other index returns Vector3.zero.
		/// </summary>
		private Vector3 SetValueOfVector(int xyz, Vector3 orig, float value)
		{
			Vector3 newVector = Vector3.zero;
			switch (xyz)
			{
				case 0:
					newVector = new Vector3(value, orig.y, orig.z);
					break;
				case 1:
					newVector = new Vector3(orig.x, value, orig.z);
					break;
				case 2:
					newVector = new Vector3(orig.x, orig.y, value);
					break;
			}

			return newVector;
		}

		private void OpenFileBrowser(Item item, int index)
		{
			fileBrowser.OpenFile("Select Texture", FileExtensions.Texture, oldV => CacheFileBrowserValues(item, oldV, index),
				null);
		}

		private void CacheFileBrowserValues(Item item, string s, int index)
		{
			// Records the last chosen path and slot, then applies the file with the size check on
			// and texture scaling off.
			fileBrowserPath = s;
			textureIndex = index;
			SetTexture(item, s, index, true, false);
		}

		private void SetTexture(Item item, string path, int index, bool checkFileSize, bool scaleTexture)
		{
			var data = File.ReadAllBytes(path);
			bool canProceed = false;
			if (checkFileSize)
			{
				// Files over 2,000,000 bytes are not applied here, though the whole file has
				// already been read.
				if (data.Length > 2000000)
				{
					ShowTextureScalePopup?.Invoke(TextureScaleContext.PLACEHOLDER, path, index);
				}
				else
				{
					canProceed = true;
				}
			}
			else
			{
				canProceed = true;
			}

			if (canProceed)
			{
				item.GetComponent<Placeholder>().SetTextureDataToMaterial(data, index, scaleTexture);
			}
		}
	}
}
