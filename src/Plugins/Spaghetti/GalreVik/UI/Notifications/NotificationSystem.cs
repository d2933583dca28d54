/*
 * Central Zenject singleton for notifications, yes/no and confirmation dialogs, the loading page,
 * the help window and tooltips. CreateDialog requests made before a DialogUISystem is registered
 * are queued per kind, and Tick drains at most one per frame, in the order notifications,
 * confirmation dialogs, yes/no dialogs. Shown items are spawned from pools, parented under the
 * DialogUISystem transform and tracked in open lists that drive stacking. Notifications stack
 * downward, and dialogs cascade by 5 units. Close callbacks remove, restack and despawn each item.
 * Modal dialogs raise the shared blocking mask, which drops only when no open dialog of either
 * kind is modal.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Plugins.Spaghetti.GalreVik.UI.Notifications.Info;
using Plugins.Spaghetti.GalreVik.UI.Notifications.Tooltips;
using Plugins.Spaghetti.GalreVik.UI.Notifications.Types;
using Plugins.Spaghetti.GalreVik.Util.SmartKeys;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;
using Debug = UnityEngine.Debug;

namespace Plugins.Spaghetti.GalreVik.UI.Notifications
{
    public class NotificationSystem : ITickable
    {
        /// <summary>
        /// Null until RegisterDialogUISystem; the show paths, the queue drain in Tick and tooltips
        /// all depend on it.
        /// </summary>
        private DialogUISystem? dialogUISystem;
        private readonly Notification.Pool notificationPool;
        private readonly YesNoDialog.Pool yesNoPool;
        private readonly Tooltip.Factory tooltipFactory;
        private readonly ConfirmationDialog.Pool confirmationPool;
        private readonly List<YesNoDialog> openYesNoDialogs = new();
        private readonly List<ConfirmationDialog> openConfirmationDialogs = new();
        private readonly List<Notification> openNotifications = new();
        /// <summary>
        /// Requests made before registration wait here, in arrival order per kind.
        /// </summary>
        private readonly Queue<YesNoDialogInfo> queuedYesNoDialog = new();
        private readonly Queue<ConfirmationDialogInfo> queuedConfirmationDialogs = new();
        private readonly Queue<NotificationInfo> queuedNotifications = new();
        /// <summary>
        /// Emits every system passed to RegisterDialogUISystem, so listeners can react once the UI
        /// root exists.
        /// </summary>
        private Subject<DialogUISystem> dialogSysRegistered = new();
        public IObservable<DialogUISystem> OnDialogSysRegistered => dialogSysRegistered.AsObservable();

        /// <summary>
        /// Leaves the pools and the tooltip factory unset.
        /// </summary>
        public NotificationSystem() { }

        /// <summary>
        /// The constructor Zenject calls, taking the pools and factory bound by
        /// NotificationSystemInstaller.
        /// </summary>
        [Inject]
        public NotificationSystem(Notification.Pool notificationPool, YesNoDialog.Pool yesNoPool,
            ConfirmationDialog.Pool confirmationPool, Tooltip.Factory tooltipFac)
        {
            this.notificationPool = notificationPool;
            this.yesNoPool = yesNoPool;
            this.confirmationPool = confirmationPool;
            this.tooltipFactory = tooltipFac;
        }

        /// <summary>
        /// Precondition: a DialogUISystem must be registered, since the null-forgiving access
        /// throws NullReferenceException otherwise.
        /// </summary>
        public bool IsHelperWindowActive()
        {
            return dialogUISystem!.HelperWindowActive();
        }

        public bool IsLoadingPageActive()
        {
            return dialogUISystem!.LoadingPageActive();
        }

        /// <summary>
        /// A null system is ignored. A later call replaces the current system and emits again.
        /// Queued requests are not shown here but by Tick, one per frame.
        /// </summary>
        public void RegisterDialogUISystem(DialogUISystem system)
        {
            if (system != null)
            {
                dialogUISystem = system;
                dialogSysRegistered.OnNext(system);
            }
        }

        public DialogUISystem? RegisteredDialogUISystem => dialogUISystem;

        public void ShowLoadingPage()
        {
            // Missing UI parts make this a silent no-op rather than an error.
            if (dialogUISystem == null
                || dialogUISystem.BlockingMask == null
                || dialogUISystem.LoadingPage == null)
            {
                return;
            }

            dialogUISystem.BlockingMask.SetActive(true);
            dialogUISystem.LoadingPage.SetActive(true);
            dialogUISystem.LoadingCircle.SetActive(true);
            // SetActive(true) only sets the page's own flag, so an inactive ancestor would still
            // hide it. For example, in Canvas > Panel (inactive) > LoadingPage, the loop steps up
            // to Panel, activates it and stops once the page is active in the hierarchy. It also
            // stops at the root.
            if (!dialogUISystem.LoadingPage.activeInHierarchy)
            {
                // activate parent hierarchy
                var parent = dialogUISystem.LoadingPage.transform;
                while (!dialogUISystem.LoadingPage.activeInHierarchy && parent != null)
                {
                    parent = parent.parent;

                    if (parent != null)
                    {
                        parent.gameObject.SetActive(true);
                    }
                }
            }
        }

        /// <summary>
        /// Only the mask, page and circle are turned off; ancestors activated by ShowLoadingPage
        /// stay active.
        /// </summary>
        public void HideLoadingPage()
        {
            if (dialogUISystem == null
                || dialogUISystem.BlockingMask == null
                || dialogUISystem.LoadingPage == null)
            {
                return;
            }

            dialogUISystem.BlockingMask.SetActive(false);
            dialogUISystem.LoadingPage.SetActive(false);
            dialogUISystem.LoadingCircle.SetActive(false);
        }

        /// <summary>
        /// Shown at once if the UI root exists, otherwise left for Tick.
        /// </summary>
        public void CreateDialog(NotificationInfo info)
        {
            if (dialogUISystem == null)
            {
                queuedNotifications.Enqueue(info);
                return;
            }

            ShowNotification(info);
        }

        public void CreateDialog(YesNoDialogInfo info)
        {
            if (dialogUISystem == null)
            {
                queuedYesNoDialog.Enqueue(info);
                return;
            }

            ShowDialog(info);
        }

        public void CreateDialog(ConfirmationDialogInfo info)
        {
            if (dialogUISystem == null)
            {
                queuedConfirmationDialogs.Enqueue(info);
                return;
            }

            ShowDialog(info);
        }

        private void ShowNotification(NotificationInfo info)
        {
            // The first open notification keeps the prefab's placed position. Each later one sits
            // directly below the last, for example last y = 500 with height 80 gives y = 420.
            var notification = notificationPool.Spawn();
            // worldPositionStays false keeps the prefab's local layout relative to the dialog
            // root.
            notification.transform.SetParent(dialogUISystem.transform, false);
            if (openNotifications.Count > 0)
            {
                var last = openNotifications.Last();
                notification.RectTransform.position =
                    new Vector3(last.RectTransform.position.x, last.RectTransform.position.y -
                                                               last.RectTransform.rect.height, 0.0f);
            }

            // Runs when the notification's timer ends. The top y is read before removal, so the
            // remaining notifications restack from the same top even when the first one closes.
            notification.Show(info, () =>
            {
                var top = openNotifications.First().RectTransform.position.y;
                openNotifications.Remove(notification);
                RepositionNotifications(top);
                notificationPool.Despawn(notification);
            });
            // Added after Show, so list order equals creation order, which RepositionNotifications
            // relies on.
            openNotifications.Add(notification);
        }

        private void ShowDialog(YesNoDialogInfo info)
        {
            // The mask goes up before spawning, so it is active while the dialog is shown.
            if (info.Modal)
            {
                dialogUISystem.BlockingMask.SetActive(true);
            }

            var dialog = yesNoPool.Spawn();
            dialog.transform.SetParent(dialogUISystem.transform, false);
            // Cascades only against open yes/no dialogs, offsetting the new one by +5, +5 from the
            // last.
            if (openYesNoDialogs.Count > 0)
            {
                var last = openYesNoDialogs.Last();
                dialog.RectTransform.position =
                    new Vector3(last.RectTransform.position.x + 5.0f, last.RectTransform.position.y + 5.0f, 0.0f);
            }

            // The close callback runs after the chosen button's action. The dialog is removed
            // before OnCloseModal checks, so it no longer counts as open.
            dialog.Show(info, () =>
            {
                openYesNoDialogs.Remove(dialog);
                RepositionDialogs();
                yesNoPool.Despawn(dialog);

                if (info.Modal)
                {
                    OnCloseModal();
                }
            });

            // Selecting Yes gives keyboard and controller input a focused default button.
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(dialog.YesButton.gameObject);
            dialog.YesButton.Select();
            openYesNoDialogs.Add(dialog);
        }

        private void OnCloseModal()
        {
            // The mask stays up while any open dialog of either kind is still modal.
            if (!openConfirmationDialogs.Any(d => d.Info.Modal) && !openYesNoDialogs.Any(d => d.Info.Modal))
            {
                dialogUISystem.BlockingMask.SetActive(false);
            }
        }

        /// <summary>
        /// Mirrors the yes/no path, but the cascade here only looks at open confirmation dialogs.
        /// </summary>
        private void ShowDialog(ConfirmationDialogInfo info)
        {
            if (info.Modal)
            {
                dialogUISystem.BlockingMask.SetActive(true);
            }

            var dialog = confirmationPool.Spawn();
            dialog.transform.SetParent(dialogUISystem.transform, false);
            if (openConfirmationDialogs.Count > 0)
            {
                var last = openConfirmationDialogs.Last();
                dialog.RectTransform.position =
                    new Vector3(last.RectTransform.position.x + 5.0f, last.RectTransform.position.y + 5.0f, 0.0f);
            }

            dialog.Show(info, () =>
            {
                openConfirmationDialogs.Remove(dialog);
                RepositionDialogs();
                confirmationPool.Despawn(dialog);

                if (info.Modal)
                {
                    OnCloseModal();
                }
            });

            // Focuses OK so the dialog can be confirmed without the mouse.
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(dialog.OkButton.gameObject);
            dialog.OkButton.Select();
            openConfirmationDialogs.Add(dialog);
        }

        public void Tick()
        {
            // The help key only has an effect once a DialogUISystem is registered.
            if (SmartKeys.GetUp.Help)
            {
                if (dialogUISystem != null)
                {
                    dialogUISystem.ToggleHelpWindowActive();
                }
            }
            if (dialogUISystem == null)
            {
                return;
            }

            // One queued item per frame, so notifications are shown before confirmation dialogs,
            // and those before yes/no dialogs.
            if (queuedNotifications.Count > 0)
            {
                ShowNotification(queuedNotifications.Dequeue());
            }
            else if (queuedConfirmationDialogs.Count > 0)
            {
                ShowDialog(queuedConfirmationDialogs.Dequeue());
            }
            else if (queuedYesNoDialog.Count > 0)
            {
                ShowDialog(queuedYesNoDialog.Dequeue());
            }
        }

        /// <summary>
        /// Restacks in list order from the given top. For example, with top = 500 and heights 80
        /// and 60, y becomes 500, then 420; each x is kept.
        /// </summary>
        private void RepositionNotifications(float top)
        {
            if (openNotifications.Count == 0)
            {
                return;
            }

            var accHeight = top;
            foreach (var n in openNotifications)
            {
                n.RectTransform.position = new Vector3(n.transform.position.x, accHeight, 0.0f);
                accHeight -= n.RectTransform.rect.height;
            }
        }

        private void RepositionDialogs()
        {
            if (openConfirmationDialogs.Count == 0 && openYesNoDialogs.Count == 0)
            {
                return;
            }

            // Anchors on the first confirmation dialog, otherwise the first yes/no dialog. All
            // confirmation dialogs come first, then yes/no dialogs, each +5, +5 from the previous.
            // An anchor at (100, 200) gives (100, 200), (105, 205), (110, 210).
            var pos = openConfirmationDialogs.Count > 0
                ? openConfirmationDialogs.First().RectTransform.position
                : openYesNoDialogs.First().RectTransform.position;
            foreach (var d in openConfirmationDialogs)
            {
                d.RectTransform.position = new Vector3(pos.x, pos.y, 0.0f);
                pos = new Vector3(pos.x + 5.0f, pos.y + 5.0f, 0.0f);
            }

            foreach (var d in openYesNoDialogs)
            {
                d.RectTransform.position = new Vector3(pos.x, pos.y, 0.0f);
                pos = new Vector3(pos.x + 5.0f, pos.y + 5.0f, 0.0f);
            }
        }

        /// <summary>
        /// Returns null before registration. Otherwise the tooltip is created under the dialog
        /// root, then shown, positioned and given its text.
        /// </summary>
        public Tooltip? CreateTooltip(string msg, Vector2 position)
        {
            if (dialogUISystem == null)
            {
                return null;
            }

            var tooltip = tooltipFactory.Create(dialogUISystem.transform);
            tooltip.Show();
            tooltip.SetPosition(position);
            tooltip.SetText(msg);
            return tooltip;
        }

        /// <summary>
        /// Ignored until a DialogUISystem is registered.
        /// </summary>
        public void SetHelpWindowActive(bool active)
        {
            if (dialogUISystem != null)
            {
                dialogUISystem.SetHelpWindowActive(active);
            }
        }
        
        /// <summary>
        /// Calls to this method are compiled only when DEBUG_NOTIFICATIONSYSTEM is defined.
        /// </summary>
        [Conditional("DEBUG_NOTIFICATIONSYSTEM")]
        static void Log(string msg) { }
    }
}
