/*
 * Pooled single-button dialog. Show stores the info, sets the message text and swaps in the OK
 * action and close callback. Start subscribes to the OK button once. A click runs the OK action,
 * then the close callback NotificationSystem passes in, which removes, restacks and despawns the
 * dialog.
 */
using System;
using Plugins.Spaghetti.GalreVik.UI.Notifications.Info;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Object = UnityEngine.Object;

namespace Plugins.Spaghetti.GalreVik.UI.Notifications.Types
{
    public class ConfirmationDialog : MonoBehaviour
    {
        public class Pool : MonoMemoryPool<ConfirmationDialog>
        {
        }

        public Text Text = null!;
        public Button OkButton = null!;
        public Action? OkAction;
        private Action? onCloseCallback;
        /// <summary>
        /// NotificationSystem reads Info.Modal to decide whether the blocking mask may drop.
        /// </summary>
        public ConfirmationDialogInfo Info;

        [Tooltip("Drag the RectTransform of this Notification here, it is used to anchor the dialog")]
        public RectTransform RectTransform;

        private void Start()
        {
            // Subscribed once per instance. Pooled reuse only replaces OkAction and
            // onCloseCallback, so the action always runs before the dialog is closed.
            OkButton.onClick.AsObservable().Subscribe(_ =>
            {
                OkAction?.Invoke();
                onCloseCallback?.Invoke();
            }).AddTo(this);
        }

        public void Show(ConfirmationDialogInfo info, Action? onCloseCall = null)
        {
            this.Info = info;
            Text.text = info.Message;
            OkAction = info.ConfirmationAction;
            onCloseCallback = onCloseCall;
        }
    }
}
