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
            if (!String.IsNullOrEmpty(info.YesButtonText))
            {
                YesButton.GetComponentInChildren<Text>().text = info.YesButtonText;
            }

            this.NoAction = info.NoAction;
            if (!String.IsNullOrEmpty(info.NoButtonText))
            {
                NoButton.GetComponentInChildren<Text>().text = info.NoButtonText;
            }

            onCloseCallback = closeCallback;
        }
        
        
        [Conditional("DEBUG_YESNODIALOG")]
        static void Log(string msg) { }
    }
}
