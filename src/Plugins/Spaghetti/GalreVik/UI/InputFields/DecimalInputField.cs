using Plugins.Spaghetti.GalreVik.Util.Parser;
using UnityEngine;
using UnityEngine.UI;

namespace Plugins.Spaghetti.GalreVik.UI.InputFields
{
    /// <summary>
    /// An InputField for a decimal number (',' or '.' as the separator): DecimalValue follows the number typed.
    /// </summary>
    [RequireComponent(typeof(InputField))]
    public class DecimalInputField : MonoBehaviour
    {
        public readonly InputFieldValue<float> DecimalValue = new InputFieldValue<float>();
        private InputField inputField;

        private void Awake()
        {
            inputField = GetComponent<InputField>();
            inputField.onValueChanged.AddListener(text =>
            {
                if (float.TryParse(text.Replace(',', '.'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var value))
                    DecimalValue.Set(value, true);
            });
        }

        public void SetValueWithoutNotify(float value)
        {
            DecimalValue.Set(value, false);
            GetComponent<InputField>().SetTextWithoutNotify(Parse.ToString(value));
        }
    }
}
