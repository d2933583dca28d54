/*
 * Serializable holder for the prefab references of a notification, confirmation dialog, yes/no
 * dialog and tooltip, kept together as one value.
 */
using System;
using Plugins.Spaghetti.GalreVik.UI.Notifications.Tooltips;

namespace Plugins.Spaghetti.GalreVik.UI.Notifications.Types
{
	[Serializable]
	public struct NotificationSettings
	{
		public Notification NotificationPrefab;
		public ConfirmationDialog ConfirmationDialogPrefab;
		public YesNoDialog YesNoDialogPrefab;
		public Tooltip TooltipPrefab;
	}
}
