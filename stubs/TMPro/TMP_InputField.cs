// Stand-in for TextMeshPro's TMP_InputField: text (setting it applies the content type's character rule and
// the limit, then fires onValueChanged when it changed), focus (Select, a click or ActivateInputField focus it;
// DeactivateInputField or losing the selection ends the edit and fires onEndEdit),
// submit while focused (ISubmitHandler, or Enter typed through Input) fires onSubmit and ends the edit.
// A focused field takes the characters of Input.inputString each frame. The text shows in textComponent
// (a child "Text" made on first use).
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_InputField : Selectable, IUpdateSelectedHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler, ISubmitHandler, ICancelHandler
	{
		public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
		public enum InputType { Standard, AutoCorrect, Password }
		public enum CharacterValidation { None, Digit, Integer, Decimal, Alphanumeric, Name, Regex, EmailAddress, CustomValidator }
		public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }

		public delegate char OnValidateInput(string text, int charIndex, char addedChar);

		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }

		[SerializeField] TMP_Text m_TextComponent;
		[SerializeField] Graphic m_Placeholder;
		[SerializeField] ContentType m_ContentType = ContentType.Standard;
		[SerializeField] InputType m_InputType = InputType.Standard;
		[SerializeField] char m_AsteriskChar = '*';
		[SerializeField] LineType m_LineType = LineType.SingleLine;
		[SerializeField] CharacterValidation m_CharacterValidation = CharacterValidation.None;
		[SerializeField] int m_CharacterLimit;
		[SerializeField] bool m_ReadOnly;
		[SerializeField] bool m_ShouldActivateOnSelect = true;
		[SerializeField] bool m_RestoreOriginalTextOnEscape = true;
		[SerializeField] protected string m_Text = "";

		[NonSerialized] SubmitEvent m_OnEndEdit = new SubmitEvent();
		[NonSerialized] SubmitEvent m_OnSubmit = new SubmitEvent();
		[NonSerialized] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
		[NonSerialized] bool m_AllowInput;
		[NonSerialized] string m_OriginalText = "";

		protected TMP_InputField() { }

		public string text { get => m_Text; set => SetText(value, true); }
		public void SetTextWithoutNotify(string input) => SetText(input, false);

		public bool isFocused => m_AllowInput;
		public bool readOnly { get => m_ReadOnly; set => m_ReadOnly = value; }
		public bool multiLine => m_LineType != LineType.SingleLine;
		public char asteriskChar { get => m_AsteriskChar; set { m_AsteriskChar = value; UpdateLabel(); } }
		public int characterLimit { get => m_CharacterLimit; set { m_CharacterLimit = Math.Max(0, value); SetText(m_Text, true); } }
		public bool shouldActivateOnSelect { get => m_ShouldActivateOnSelect; set => m_ShouldActivateOnSelect = value; }
		public bool richText { get; set; } = true;
		public int caretPosition { get; set; }
		public int stringPosition { get; set; }
		public int selectionAnchorPosition { get; set; }
		public int selectionFocusPosition { get; set; }
		public float caretBlinkRate { get; set; } = 0.85f;
		public int caretWidth { get; set; } = 1;
		public OnValidateInput onValidateInput { get; set; }

		public SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }
		public SubmitEvent onSubmit { get => m_OnSubmit; set => m_OnSubmit = value; }
		public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

		public TMP_Text textComponent
		{
			get
			{
				if (m_TextComponent == null && gameObject != null)
				{
					m_TextComponent = TextEntry.Child(transform, "Text").AddComponent<TextMeshProUGUI>();
					UpdateLabel();
				}
				return m_TextComponent;
			}
			set { m_TextComponent = value; UpdateLabel(); }
		}

		public Graphic placeholder { get => m_Placeholder; set { m_Placeholder = value; UpdateLabel(); } }

		public ContentType contentType
		{
			get => m_ContentType;
			set
			{
				m_ContentType = value;
				switch (value)
				{
					case ContentType.Standard: SetRules(InputType.Standard, CharacterValidation.None, m_LineType); break;
					case ContentType.Autocorrected: SetRules(InputType.AutoCorrect, CharacterValidation.None, m_LineType); break;
					case ContentType.IntegerNumber: SetRules(InputType.Standard, CharacterValidation.Integer, LineType.SingleLine); break;
					case ContentType.DecimalNumber: SetRules(InputType.Standard, CharacterValidation.Decimal, LineType.SingleLine); break;
					case ContentType.Alphanumeric: SetRules(InputType.Standard, CharacterValidation.Alphanumeric, LineType.SingleLine); break;
					case ContentType.Name: SetRules(InputType.Standard, CharacterValidation.Name, LineType.SingleLine); break;
					case ContentType.EmailAddress: SetRules(InputType.Standard, CharacterValidation.EmailAddress, LineType.SingleLine); break;
					case ContentType.Password: SetRules(InputType.Password, CharacterValidation.None, LineType.SingleLine); break;
					case ContentType.Pin: SetRules(InputType.Password, CharacterValidation.Digit, LineType.SingleLine); break;
				}
			}
		}

		void SetRules(InputType input, CharacterValidation validation, LineType line)
		{
			m_InputType = input;
			m_CharacterValidation = validation;
			m_LineType = line;
			SetText(m_Text, true);
		}

		public InputType inputType { get => m_InputType; set { m_InputType = value; m_ContentType = ContentType.Custom; UpdateLabel(); } }
		public CharacterValidation characterValidation { get => m_CharacterValidation; set { m_ContentType = ContentType.Custom; SetRules(m_InputType, value, m_LineType); } }
		public LineType lineType { get => m_LineType; set { m_ContentType = ContentType.Custom; SetRules(m_InputType, m_CharacterValidation, value); } }

		TextEntry.Rule Rule
		{
			get
			{
				switch (m_CharacterValidation)
				{
					case CharacterValidation.Digit: return TextEntry.Rule.Digit;
					case CharacterValidation.Integer: return TextEntry.Rule.Integer;
					case CharacterValidation.Decimal: return TextEntry.Rule.Decimal;
					case CharacterValidation.Alphanumeric: return TextEntry.Rule.Alphanumeric;
					case CharacterValidation.Name: return TextEntry.Rule.Name;
					case CharacterValidation.EmailAddress: return TextEntry.Rule.EmailAddress;
					default: return TextEntry.Rule.None;
				}
			}
		}

		void SetText(string value, bool sendCallback)
		{
			value = TextEntry.Apply(value ?? "", Rule, m_CharacterLimit, m_LineType == LineType.SingleLine);
			if (value == m_Text)
				return;
			m_Text = value;
			caretPosition = stringPosition = selectionAnchorPosition = selectionFocusPosition = m_Text.Length;
			UpdateLabel();
			if (sendCallback)
				m_OnValueChanged.Invoke(m_Text);
		}

		void UpdateLabel()
		{
			if (m_TextComponent != null)
				m_TextComponent.text = m_InputType == InputType.Password ? new string(m_AsteriskChar, m_Text.Length) : m_Text;
			if (m_Placeholder != null)
				m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
		}

		public void ActivateInputField()
		{
			if (!IsActive() || !IsInteractable() || m_AllowInput)
				return;
			m_AllowInput = true;
			m_OriginalText = m_Text;
			caretPosition = stringPosition = selectionAnchorPosition = selectionFocusPosition = m_Text.Length;
		}

		public void DeactivateInputField(bool clearSelection = false)
		{
			if (!m_AllowInput)
				return;
			m_AllowInput = false;
			m_OnEndEdit.Invoke(m_Text);
		}

		// The user pressed Enter in the focused field.
		void SubmitText()
		{
			m_OnSubmit.Invoke(m_Text);
			DeactivateInputField();
		}

		public override void OnSelect(BaseEventData eventData)
		{
			base.OnSelect(eventData);
			if (m_ShouldActivateOnSelect)
				ActivateInputField();
		}

		public override void OnDeselect(BaseEventData eventData)
		{
			DeactivateInputField();
			base.OnDeselect(eventData);
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left)
				ActivateInputField();
		}

		public virtual void OnSubmit(BaseEventData eventData)
		{
			if (!IsActive() || !IsInteractable())
				return;
			if (m_AllowInput)
				SubmitText();
			else
				ActivateInputField();
		}

		// Escape: the edit is dropped (the text before it comes back) and the field loses focus.
		public virtual void OnCancel(BaseEventData eventData)
		{
			if (!m_AllowInput)
				return;
			if (m_RestoreOriginalTextOnEscape)
				SetText(m_OriginalText, true);
			DeactivateInputField();
		}

		public virtual void OnUpdateSelected(BaseEventData eventData) { }
		public virtual void OnBeginDrag(PointerEventData eventData) { }
		public virtual void OnDrag(PointerEventData eventData) { }
		public virtual void OnEndDrag(PointerEventData eventData) { }

		protected virtual void LateUpdate()
		{
			if (!m_AllowInput || m_ReadOnly || string.IsNullOrEmpty(Input.inputString))
				return;
			TextEntry.Type(Input.inputString, () => m_Text, t => SetText(t, true), SubmitText, m_LineType == LineType.MultiLineNewline);
		}

		protected override void OnDisable()
		{
			DeactivateInputField();
			base.OnDisable();
		}

		public override string ToString() => base.ToString() + " \"" + m_Text + "\"";
	}
}
