// Stand-in for TextMeshPro's text components: TMP_Text holds the text, colour (from Graphic) and font size;
// TextMeshProUGUI is the UI one, TextMeshPro the world-space one. Nothing is drawn.
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public abstract class TMP_Text : MaskableGraphic
	{
		[SerializeField] protected string m_text = "";
		[SerializeField] protected float m_fontSize = 36f;

		public virtual string text
		{
			get => m_text;
			set
			{
				if (m_text == value)
					return;
				m_text = value ?? "";
				SetVerticesDirty();
			}
		}

		public float fontSize { get => m_fontSize; set => m_fontSize = value; }
		public bool richText { get; set; } = true;
		public float lineSpacing { get; set; }

		public void SetText(string sourceText) => text = sourceText;
		public void SetText(string sourceText, bool syncTextInputBox) => text = sourceText;
		public void SetText(StringBuilder sourceText) => text = sourceText?.ToString();

		public override string ToString() => base.ToString() + " \"" + m_text + "\"";
	}

	public class TextMeshProUGUI : TMP_Text
	{
		protected TextMeshProUGUI() { }
	}

	public class TextMeshPro : TMP_Text
	{
		protected TextMeshPro() { }
	}
}
