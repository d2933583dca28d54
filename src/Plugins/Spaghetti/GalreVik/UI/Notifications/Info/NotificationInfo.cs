/*
 * Value type for a timed notification: Notification shows Message and closes after Duration, or
 * after three seconds when Duration is null.
 */
using System;
using UnityEngine;

namespace Plugins.Spaghetti.GalreVik.UI.Notifications.Info
{
    public struct NotificationInfo
    {
        public string? Title;
        public string? Message;
        public Sprite? Icon;
        public TimeSpan? Duration;
        
        public override string ToString()
        {
            return (Title ?? "<Title>") + (Message ?? "<Msg>");
        }
    }
}
