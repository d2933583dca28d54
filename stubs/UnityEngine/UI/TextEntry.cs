// Shared rules of the stand-in's text fields (not a Unity type): the character validation, length limit and
// single-line rule that InputField and TMP_InputField apply to their text, and the typing of Input.inputString
// into a focused field ('\b' erases, Enter submits a single-line field).
using System;
using System.Text;

namespace UnityEngine.UI
{
	internal static class TextEntry
	{
		internal enum Rule { None, Digit, Integer, Decimal, Alphanumeric, Name, EmailAddress }

		internal static string Apply(string value, Rule rule, int limit, bool singleLine)
		{
			var sb = new StringBuilder();
			foreach (char c in value ?? "")
			{
				if (limit > 0 && sb.Length >= limit)
					break;
				if (singleLine && (c == '\n' || c == '\r'))
					continue;
				if (Accepts(sb, c, rule))
					sb.Append(c);
			}
			return sb.ToString();
		}

		static bool Accepts(StringBuilder text, char c, Rule rule)
		{
			bool ascii = c < 128;
			string s = text.ToString();
			switch (rule)
			{
				case Rule.Digit:
					return c >= '0' && c <= '9';
				case Rule.Integer:
					return (c >= '0' && c <= '9') || (c == '-' && s.Length == 0);
				case Rule.Decimal:
					return (c >= '0' && c <= '9') || (c == '-' && s.Length == 0) ||
						((c == '.' || c == ',') && s.IndexOf('.') < 0 && s.IndexOf(',') < 0);
				case Rule.Alphanumeric:
					return ascii && char.IsLetterOrDigit(c);
				case Rule.Name:
					return char.IsLetter(c) || ((c == ' ' || c == '\'' || c == '-') && s.Length > 0 && s[s.Length - 1] != c);
				case Rule.EmailAddress:
					return ascii && (char.IsLetterOrDigit(c) || "!#$%&'*+-/=?^_`{|}~.".IndexOf(c) >= 0 || (c == '@' && s.IndexOf('@') < 0));
				default:
					return true;
			}
		}

		// Types the characters into a field: each kept character fires the field's value change through set.
		internal static void Type(string typed, Func<string> get, Action<string> set, Action submit, bool newlineAllowed)
		{
			foreach (char c in typed)
			{
				if (c == '\b')
				{
					var t = get();
					if (t.Length > 0)
						set(t.Substring(0, t.Length - 1));
				}
				else if (c == '\n' || c == '\r')
				{
					if (newlineAllowed)
						set(get() + "\n");
					else
					{
						submit();
						return;
					}
				}
				else
					set(get() + c);
			}
		}

		internal static GameObject Child(Transform parent, string name, bool active = true)
		{
			var go = new GameObject(name, typeof(RectTransform));
			if (!active)
				go.SetActive(false);
			go.transform.SetParent(parent, false);
			return go;
		}
	}
}
