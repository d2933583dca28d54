// Stand-in for TextMeshPro's TMP_Dropdown: options of OptionData, value (setting it clamps to -1 .. the last
// option, -1 showing no option, puts the option's text in captionText and fires onValueChanged when it
// changed), AddOptions/ClearOptions, RefreshShownValue. A new dropdown gets its usual children (Label =
// captionText, Arrow, Template), so its childCount is 3 while closed; Show() (a click or submit) adds the
// "Dropdown List" child with a ScrollRect and one Toggle item per option ("Item i: text"), IsExpanded is true
// while it is there; clicking an item selects that option and closes the list.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
	public partial class TMP_Dropdown : Selectable, IPointerClickHandler, ISubmitHandler, ICancelHandler
	{
		[Serializable]
		public partial class OptionData
		{
			[SerializeField] string m_Text;

			public OptionData() { }
			public OptionData(string text) => m_Text = text;

			public string text { get => m_Text; set => m_Text = value; }
		}

		[Serializable]
		public class DropdownEvent : UnityEvent<int> { }

		[SerializeField] RectTransform m_Template;
		[SerializeField] TMP_Text m_CaptionText;
		[SerializeField] Image m_CaptionImage;
		[SerializeField] Graphic m_Placeholder;
		[SerializeField] TMP_Text m_ItemText;
		[SerializeField] Image m_ItemImage;
		[SerializeField] int m_Value;
		[SerializeField] List<OptionData> m_Options = new List<OptionData>();
		[SerializeField] float m_AlphaFadeSpeed = 0.15f;
		[NonSerialized] DropdownEvent m_OnValueChanged = new DropdownEvent();
		[NonSerialized] GameObject m_Dropdown;

		protected TMP_Dropdown() { }

		internal override void Created()
		{
			if (transform.childCount == 0)
			{
				m_CaptionText = TextEntry.Child(transform, "Label").AddComponent<TextMeshProUGUI>();
				TextEntry.Child(transform, "Arrow").AddComponent<Image>();
				m_Template = (RectTransform)DropdownParts.Template(transform).transform;
			}
			base.Created();
		}

		public RectTransform template { get => m_Template; set => m_Template = value; }
		public TMP_Text captionText { get => m_CaptionText; set { m_CaptionText = value; RefreshShownValue(); } }
		public Image captionImage { get => m_CaptionImage; set { m_CaptionImage = value; RefreshShownValue(); } }
		public Graphic placeholder { get => m_Placeholder; set { m_Placeholder = value; RefreshShownValue(); } }
		public TMP_Text itemText { get => m_ItemText; set => m_ItemText = value; }
		public Image itemImage { get => m_ItemImage; set => m_ItemImage = value; }
		public float alphaFadeSpeed { get => m_AlphaFadeSpeed; set => m_AlphaFadeSpeed = value; }
		public DropdownEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
		public bool IsExpanded => m_Dropdown != null;

		public List<OptionData> options
		{
			get => m_Options;
			set { m_Options = value ?? new List<OptionData>(); RefreshShownValue(); }
		}

		public int value
		{
			get => m_Value;
			set => Set(value);
		}

		public void SetValueWithoutNotify(int input) => Set(input, false);

		// Internal as in TextMeshPro; the project calls it through UISetExtensions.
		internal void Set(int value, bool sendCallback = true)
		{
			if (value == m_Value || m_Options.Count == 0)
				return;
			m_Value = Mathf.Clamp(value, -1, m_Options.Count - 1);
			RefreshShownValue();
			if (sendCallback)
				m_OnValueChanged.Invoke(m_Value);
		}

		public void RefreshShownValue()
		{
			bool shown = m_Value >= 0 && m_Value < m_Options.Count;
			if (m_CaptionText != null)
				m_CaptionText.text = shown ? m_Options[m_Value].text ?? "" : "";
			if (m_Placeholder != null)
				m_Placeholder.enabled = !shown;
			RefreshShownImage();
		}

		partial void RefreshShownImage();

		public void AddOptions(List<OptionData> options)
		{
			m_Options.AddRange(options);
			RefreshShownValue();
		}

		public void AddOptions(List<string> options)
		{
			foreach (var o in options)
				m_Options.Add(new OptionData(o));
			RefreshShownValue();
		}

		public void ClearOptions()
		{
			m_Options.Clear();
			m_Value = 0;
			RefreshShownValue();
		}

		public void Show()
		{
			if (!IsActive() || !IsInteractable() || m_Dropdown != null)
				return;
			var texts = new List<string>();
			foreach (var o in m_Options)
				texts.Add(o?.text ?? "");
			m_Dropdown = DropdownParts.List(transform, texts, m_Value, (go, t) => go.AddComponent<TextMeshProUGUI>().text = t, OnSelectItem);
		}

		public void Hide()
		{
			if (m_Dropdown == null)
				return;
			var list = m_Dropdown;
			m_Dropdown = null;
			DestroyImmediate(list);
			if (IsActive())
				Select();
		}

		void OnSelectItem(int index)
		{
			value = index;
			Hide();
		}

		public virtual void OnPointerClick(PointerEventData eventData) => Show();
		public virtual void OnSubmit(BaseEventData eventData) => Show();
		public virtual void OnCancel(BaseEventData eventData) => Hide();

		protected override void OnDisable()
		{
			if (m_Dropdown != null)
			{
				DestroyImmediate(m_Dropdown);
				m_Dropdown = null;
			}
			base.OnDisable();
		}

		public override string ToString() => base.ToString() + " value " + m_Value + " of " + m_Options.Count;
	}
}
