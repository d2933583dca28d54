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
        private string? defaultYesButtonText;
        private string? defaultNoButtonText;
        public YesNoDialogInfo Info;

        [Tooltip("Drag the RectTransform of this Notification here, it is used to anchor the dialog")]
        public RectTransform RectTransform = null!;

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
            var yesText = YesButton.GetComponentInChildren<Text>();
            defaultYesButtonText ??= yesText?.text;
            if (!String.IsNullOrEmpty(info.YesButtonText))
            {
                yesText.text = info.YesButtonText;
            }
            else if (yesText != null)
            {
                yesText.text = defaultYesButtonText;
            }

            this.NoAction = info.NoAction;
            var noText = NoButton.GetComponentInChildren<Text>();
            defaultNoButtonText ??= noText?.text;
            if (!String.IsNullOrEmpty(info.NoButtonText))
            {
                noText.text = info.NoButtonText;
            }
            else if (noText != null)
            {
                noText.text = defaultNoButtonText;
            }

            onCloseCallback = closeCallback;
        }
        
        
        [Conditional("DEBUG_YESNODIALOG")]
        static void Log(string msg) { }
    }
}
