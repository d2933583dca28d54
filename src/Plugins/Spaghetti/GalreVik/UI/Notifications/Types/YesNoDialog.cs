/*
 * Pooled two-button dialog. Show stores the info, sets the message, swaps in both actions and the
 * close callback, and sets the button labels. Labels use the given texts, else the text each label
 * had when first seen. Start subscribes to both buttons once. Either click runs its action, then
 * the close callback, which NotificationSystem uses to remove, restack and despawn the dialog.
 */
using System;
using System.Diagnostics;
using Plugins.Spaghetti.GalreVik.UI.Notifications.Info;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Debug = UnityEngine.Debug;

namespace Plugins.Spaghetti.GalreVik.UI.Notifications.Types
{
    public class YesNoDialog : MonoBehaviour
    {
        public class Pool : MonoMemoryPool<YesNoDialog>
        {
        }

        public Text Text = null!;
        public Button YesButton = null!;
        public Button NoButton = null!;

        public Action? YesAction;
        public Action? NoAction;
        private Action? onCloseCallback;
        /// <summary>
        /// The first label texts are remembered per instance, so reused dialogs can return to them.
        /// </summary>
        private string? defaultYesButtonText;
        private string? defaultNoButtonText;
        public YesNoDialogInfo Info;

        [Tooltip("Drag the RectTransform of this Notification here, it is used to anchor the dialog")]
        public RectTransform RectTransform = null!;

        /// <summary>
        /// Runs once per instance, so reused dialogs keep these subscriptions and only the stored
        /// actions change.
        /// </summary>
        private void Start()
        {
            YesButton.onClick.AsObservable().Subscribe(_ =>
            {
                YesAction?.Invoke();
                onCloseCallback?.Invoke();
            }).AddTo(this);
            NoButton.onClick.AsObservable().Subscribe(_ =>
            {
                NoAction?.Invoke();
                onCloseCallback?.Invoke();
            }).AddTo(this);
        }

        public void Show(YesNoDialogInfo info, Action? closeCallback)
        {
            this.Info = info;
            Text.text = info.Message;
            this.YesAction = info.YesAction;
            SetButtonText(YesButton, info.YesButtonText, ref defaultYesButtonText);

            this.NoAction = info.NoAction;
            SetButtonText(NoButton, info.NoButtonText, ref defaultNoButtonText);

            // A null closeCallback leaves the buttons running only their actions.
            onCloseCallback = closeCallback;
        }

        // The given text on the button's label, else the label's first text (a pooled dialog's earlier text is not kept)
        private static void SetButtonText(Button button, string? text, ref string? defaultText)
        {
            var label = button.GetComponentInChildren<Text>();
            // ??= captures the label only the first time. If a label starts as "A", Show with "B"
            // shows "B", and a later Show with no text restores "A".
            defaultText ??= label?.text;
            // An empty string counts as no text and restores the first label text.
            if (!String.IsNullOrEmpty(text))
            {
                label.text = text;
            }
            else if (label != null)
            {
                label.text = defaultText;
            }
        }
        
        
        /// <summary>
        /// Calls to this method are compiled only when DEBUG_YESNODIALOG is defined.
        /// </summary>
        [Conditional("DEBUG_YESNODIALOG")]
        static void Log(string msg) { }
    }
}
