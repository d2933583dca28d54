/*
 * Value type for a two-button dialog: YesNoDialog shows Message, runs YesAction or NoAction and
 * replaces button labels only when texts are given. NotificationSystem reads Modal to decide
 * whether the shared blocking mask goes up.
 */
using System;
using UnityEngine;

namespace Plugins.Spaghetti.GalreVik.UI.Notifications.Info
{
    public struct YesNoDialogInfo
    {
        public string? Title;
        public string? Message;
        public string? YesButtonText;
        public string? NoButtonText;
        public Sprite? Icon;
        public TimeSpan? Duration;
        public Action? YesAction;
        public Action? NoAction;
        public bool Modal;

        public override string ToString()
        {
            // Debug text with no separators; the two actions are reported only as present or
            // absent.
            return (Title ?? "<Title>") + (Message ?? "<Msg>") + (YesButtonText ?? "<YesButtonText>") + 
                   (NoButtonText ?? "<NoButtonText>") +  (Modal ? "Modal" : "Non Modal") + 
                   (YesAction != null ? "Has Yes Action" : "Has no Yes Action") +
                   (NoAction != null ? "Has No Action" : "Has no No Action");
        }
    }
}
