using Plugins.Spaghetti.GalreVik.Util.Parser;
using UnityEngine;
using UnityEngine.UI;

namespace Plugins.Spaghetti.GalreVik.UI.InputFields
{
    /// <summary>
    /// An InputField for a decimal number from Min to Max: a finished edit (or UpdateValue) brings the number into the
    /// range, shows it and sets DecimalValue; a text that is no number puts the last value back.
    /// </summary>
    [RequireComponent(typeof(InputField))]
    public class RangedDecimalInputField : MonoBehaviour
    {
        public float Min = 0.01f;
        public float Max = 100f;
        public readonly InputFieldValue<float> DecimalValue = new InputFieldValue<float>();

        private void Awake()
        {
            GetComponent<InputField>().onEndEdit.AddListener(text => UpdateValue(text, true));
        }

        public void UpdateValue(string text, bool notify)
        {
            var value = DecimalValue.Value;
            if (float.TryParse(text.Replace(',', '.'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var typed))
                value = Mathf.Clamp(typed, Min, Max);
            GetComponent<InputField>().SetTextWithoutNotify(Parse.ToString(value));
            DecimalValue.Set(value, notify);
        }
    }
}
