using Plugins.Spaghetti.GalreVik.Util.Parser;
using UnityEngine;
using TMPro;

namespace Plugins.Spaghetti.GalreVik.UI.InputFields
{
    /// <summary>
    /// A TMP_InputField for a decimal number (',' or '.' as the separator): DecimalValue follows the number typed.
    /// </summary>
    [RequireComponent(typeof(TMP_InputField))]
    public class DecimalInputFieldTMP : MonoBehaviour
    {
        public readonly InputFieldValue<float> DecimalValue = new InputFieldValue<float>();
        private TMP_InputField inputField;

        private void Awake()
        {
            inputField = GetComponent<TMP_InputField>();
            inputField.onValueChanged.AddListener(text =>
            {
                if (float.TryParse(text.Replace(',', '.'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var value))
                    DecimalValue.Set(value, true);
            });
        }

        public void SetValueWithoutNotify(float value)
        {
            DecimalValue.Set(value, false);
            GetComponent<TMP_InputField>().SetTextWithoutNotify(Parse.ToString(value));
        }
    }
}
