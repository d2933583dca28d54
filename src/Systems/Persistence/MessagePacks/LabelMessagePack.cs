/*
 * Saves a label's displayed text and its world position. The text is read from the text component
 * of the first TMP_InputField under the label.
 */
using MessagePack;
using UnityEngine;
using TMPro;
using UI;
using JetBrains.Annotations;
#pragma warning disable 0618


namespace Systems.Persistence.MessagePacks {
    [MessagePackObject]
    public class LabelMessagePack {
        [Key(0)]
        public string text;
        [Key(1)]
        public Vector3 position;

        [UsedImplicitly]
        public LabelMessagePack() {}

        public LabelMessagePack(Label label) {
            // The label must have a TMP_InputField beneath it, or this line throws.
            text = label.GetComponentInChildren<TMP_InputField>().textComponent.text;
            position = label.transform.position;
        }
    }
}
