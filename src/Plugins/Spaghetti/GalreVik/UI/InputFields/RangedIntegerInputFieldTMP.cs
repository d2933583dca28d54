using TMPro;
using UniRx;
using UnityEngine;

namespace Plugins.Spaghetti.GalreVik.UI.InputFields
{
    /// <summary>
    /// A TMP input field for whole numbers from Min to Max: when an edit ends, the number typed is brought into the
    /// range, written back as the text and published by IntegerValue (also when it is the same number again).
    /// </summary>
    [RequireComponent(typeof(TMP_InputField))]
    public class RangedIntegerInputFieldTMP : MonoBehaviour
    {
        public int Min;
        public int Max = int.MaxValue;
        public readonly ReactiveProperty<int> IntegerValue = new ReactiveProperty<int>();

        private void Awake()
        {
            var inputField = GetComponent<TMP_InputField>();
            inputField.onEndEdit.AddListener(text =>
            {
                if (!int.TryParse(text, out var value))
                    return;
                IntegerValue.SetValueAndForceNotify(Mathf.Clamp(value, Min, Max));
                inputField.SetTextWithoutNotify(IntegerValue.Value.ToString());
            });
        }
    }
}
