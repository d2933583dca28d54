// Stand-in for the members of the UI types that hold engine assets (Sprite, Texture, Material): the graphics'
// material and texture, Image.sprite, RawImage.texture and the dropdown options' images. They are kept, never
// drawn. (Canvas.worldCamera is declared with Camera in Engine/Camera.cs.)
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public abstract partial class Graphic
	{
		[SerializeField] protected Material m_Material;

		public virtual Material material { get => m_Material; set => m_Material = value; }
		public virtual Texture mainTexture => null;
	}

	public partial class Image
	{
		[SerializeField] Sprite m_Sprite;
		[System.NonSerialized] Sprite m_OverrideSprite;

		public Sprite sprite { get => m_Sprite; set { m_Sprite = value; SetAllDirty(); } }
		public Sprite overrideSprite { get => m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; set { m_OverrideSprite = value; SetAllDirty(); } }
		public override Texture mainTexture => overrideSprite != null ? overrideSprite.texture : null;
	}

	public partial class RawImage
	{
		[SerializeField] Texture m_Texture;

		public Texture texture { get => m_Texture; set { m_Texture = value; SetAllDirty(); } }
		public override Texture mainTexture => m_Texture;
	}

	public partial class Dropdown
	{
		public partial class OptionData
		{
			[SerializeField] Sprite m_Image;

			public OptionData(Sprite image) => m_Image = image;
			public OptionData(string text, Sprite image) { this.text = text; m_Image = image; }

			public Sprite image { get => m_Image; set => m_Image = value; }
		}

		partial void RefreshShownImage()
		{
			if (m_CaptionImage != null)
				m_CaptionImage.sprite = m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value].image : null;
		}

		public void AddOptions(List<Sprite> options)
		{
			foreach (var o in options)
				this.options.Add(new OptionData(o));
			RefreshShownValue();
		}
	}
}

namespace TMPro
{
	public partial class TMP_Dropdown
	{
		public partial class OptionData
		{
			[UnityEngine.SerializeField] UnityEngine.Sprite m_Image;

			public OptionData(UnityEngine.Sprite image) => m_Image = image;
			public OptionData(string text, UnityEngine.Sprite image) { this.text = text; m_Image = image; }

			public UnityEngine.Sprite image { get => m_Image; set => m_Image = value; }
		}

		partial void RefreshShownImage()
		{
			if (m_CaptionImage != null)
				m_CaptionImage.sprite = m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value].image : null;
		}

		public void AddOptions(List<UnityEngine.Sprite> options)
		{
			foreach (var o in options)
				this.options.Add(new OptionData(o));
			RefreshShownValue();
		}
	}
}
