/*
 * Zenject installer kept as a ScriptableObject asset that wires up the notification system. It
 * binds memory pools for notifications, confirmation dialogs and yes/no dialogs to the prefabs in
 * NotificationSettings, grouping spawned objects under a named transform. It binds
 * NotificationSystem once with its interfaces, and binds a Tooltip from its prefab.
 * NotificationSettings must be assigned on the asset, because every binding reads a prefab from
 * it.
 */
using Plugins.Spaghetti.GalreVik.UI.Notifications.Tooltips;
using Plugins.Spaghetti.GalreVik.UI.Notifications.Types;
using UnityEngine;
using Zenject;

namespace Plugins.Spaghetti.GalreVik.UI.Notifications
{
    /// <summary>
    /// Lets the installer asset be created from the editor's Create menu.
    /// </summary>
    [CreateAssetMenu(fileName = "NotificationSystemInstaller",
        menuName = "GoinPlaces/Installers/NotificationSystem")]
    public class NotificationSystemInstaller : ScriptableObjectInstaller<NotificationSystemInstaller>
    {
        [Tooltip("Configure which prefabs to use for Notifications and Dialog.")]
        public NotificationSettings NotificationSettings;

        public override void InstallBindings()
        {
            // Each pool builds its instances from the prefab's component, so the prefab must carry
            // a Notification.
            Container.BindMemoryPool<Notification, Notification.Pool>()
                .FromComponentInNewPrefab(NotificationSettings.NotificationPrefab)
                .WithGameObjectName("Notification")
                .UnderTransformGroup("NotificationSystem");

            Container.BindMemoryPool<ConfirmationDialog, ConfirmationDialog.Pool>()
                .FromComponentInNewPrefab(NotificationSettings.ConfirmationDialogPrefab)
                .WithGameObjectName("ConfirmationDialog")
                .UnderTransformGroup("NotificationSystem");

            Container.BindMemoryPool<YesNoDialog, YesNoDialog.Pool>()
                .FromComponentInNewPrefab(NotificationSettings.YesNoDialogPrefab)
                .WithGameObjectName("YesNoDialog")
                .UnderTransformGroup("NotificationSystem");

            // Binding the interfaces registers ITickable, so Zenject calls Tick every frame.
            // AsSingle shares one instance, and with it one set of queues, with every injection
            // site.
            Container.BindInterfacesAndSelfTo<NotificationSystem>()
                .AsSingle();
            
            // AsSingle yields one Tooltip instance created from the prefab.
            Container.Bind<Tooltip>()
                .FromComponentInNewPrefab(NotificationSettings.TooltipPrefab)
                .WithGameObjectName("Tooltip")
                .UnderTransformGroup("NotificationSyste")
                .AsSingle();
        }
    }
}
