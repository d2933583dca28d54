using Plugins.Spaghetti.GalreVik.Util.Parser;
using TMPro;
using UnityEngine;

namespace Plugins.Spaghetti.GalreVik.UI.InputFields
{
    /// <summary>
    /// A TMP_InputField for a whole number: IntegerValue follows the number typed.
    /// </summary>
    [RequireComponent(typeof(TMP_InputField))]
    public class IntegerInputFieldTMP : MonoBehaviour
    {
        public readonly InputFieldValue<int> IntegerValue = new InputFieldValue<int>();
        private TMP_InputField inputField;

        private void Awake()
        {
            inputField = GetComponent<TMP_InputField>();
            inputField.onValueChanged.AddListener(text =>
            {
                if (int.TryParse(text, out var value))
                    IntegerValue.Set(value, true);
            });
        }

        public void SetValueWithoutNotify(int value)
        {
            IntegerValue.Set(value, false);
            GetComponent<TMP_InputField>().SetTextWithoutNotify(Parse.ToString(value));
        }
    }
}
