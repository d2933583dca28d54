using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Plugins.Spaghetti.GalreVik.UI.InputFields
{
    /// <summary>
    /// An InputField for whole numbers from Min to Max: IntegerValue follows the number typed (it has no value until one
    /// is typed or set); Clamp brings the value, and the text, back into the range.
    /// </summary>
    [RequireComponent(typeof(InputField))]
    public class RangedIntegerInputField : MonoBehaviour
    {
        public int Min;
        public int Max = int.MaxValue;
        public readonly ReactiveProperty<int> IntegerValue = new ReactiveProperty<int>();
        private InputField inputField;

        private void Awake()
        {
            inputField = GetComponent<InputField>();
            inputField.onValueChanged.AddListener(text =>
            {
                if (int.TryParse(text, out var value))
                    IntegerValue.Value = value;
            });
            inputField.onEndEdit.AddListener(_ => Clamp());
        }

        public void Clamp()
        {
            if (!IntegerValue.HasValue)
                return;
            IntegerValue.Value = Mathf.Clamp(IntegerValue.Value, Min, Max);
            inputField.text = IntegerValue.Value.ToString();
        }
    }
}
