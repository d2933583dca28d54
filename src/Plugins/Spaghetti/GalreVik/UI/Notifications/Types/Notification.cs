/*
 * Pooled timed message. Show sets the text and starts a one-shot timer for the info's duration, or
 * DefaultDuration when none is given. When it fires, the timer invokes the close callback
 * NotificationSystem supplies, which restacks the others and despawns this one. The named
 * durations are preset values callers can put into NotificationInfo.Duration.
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
    public class Notification : MonoBehaviour
    {
        public static readonly TimeSpan DefaultDuration = TimeSpan.FromSeconds(3);
        public static readonly TimeSpan ShortDuration = TimeSpan.FromSeconds(1);
        public static readonly TimeSpan MediumDuration = TimeSpan.FromSeconds(3);
        public static readonly TimeSpan LongDuration = TimeSpan.FromSeconds(5);
        public static readonly TimeSpan VeryLongDuration = TimeSpan.FromSeconds(7);

        public class Pool : MonoMemoryPool<Notification>
        {
        }

        public Text Text = null!;

        [Tooltip("Drag the RectTransform of this Notification here, it is used to anchor the dialog")]
        public RectTransform RectTransform;

        /// <summary>
        /// Every Show starts a new timer, and Take(1) makes it fire once. AddTo ties the
        /// subscription to this component's lifetime.
        /// </summary>
        public void Show(NotificationInfo info, Action? onClosedCallback = null)
        {
            Text.text = info.Message;
            Observable.Timer(info.Duration ?? DefaultDuration).Take(1).Subscribe(_ => { onClosedCallback?.Invoke(); }).AddTo(this);
        }
    }
}
