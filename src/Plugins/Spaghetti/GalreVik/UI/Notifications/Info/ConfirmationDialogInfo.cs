/*
 * Value type for a single-button confirmation: ConfirmationDialog shows Message and runs
 * ConfirmationAction on OK, and NotificationSystem uses Modal to raise the blocking mask.
 */
using System;
using UnityEngine;

namespace Plugins.Spaghetti.GalreVik.UI.Notifications.Info
{
    public struct ConfirmationDialogInfo
    {
        public string? Title;
        public string? Message;
        public string? ConfirmButtonText;
        public Sprite? Icon;
        public TimeSpan? Duration;
        public Action? ConfirmationAction;
        public bool Modal;

        public override string ToString()
        {
            // Joins the fields with no separators, putting a placeholder where a field is null.
            return (Title ?? "<Title>") + (Message ?? "<Msg>") + (ConfirmButtonText ?? "<ConfirmationButtonText>")  +
                   (Modal ? "Modal" : "Non Modal");
        }
    }
}
