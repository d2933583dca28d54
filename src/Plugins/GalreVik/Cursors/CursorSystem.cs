/*
 * Drives the registered crosshair together with the system cursor: the show and hide methods set
 * the crosshair's IsActive and flags alongside Cursor.visible, and SetCursor swaps the cursor
 * texture. For each dialog system that the notification system announces, it watches the
 * BlockingMask every frame, hiding the crosshair while the mask is active and restoring it when
 * the mask goes off, but only once a room exists. Register has to run before the visibility check
 * or the icon methods use the crosshair.
 */
using System;
using Plugins.GalreVik.Scenes.Rooms;
using Plugins.Spaghetti.GalreVik.UI.Notifications;
using UniRx;
using UnityEngine;
using Zenject;

namespace Plugins.GalreVik.Cursors
{
    public class CursorSystem : IDisposable
    {
        private readonly RoomSystem roomSystem;
        private bool isActive;

        private CrosshairUISystem crosshairUISystem;

        private readonly CompositeDisposable compositeDisposable = new CompositeDisposable();

        [Inject]
        public CursorSystem(NotificationSystem ns, RoomSystem rs)
        {
            roomSystem = rs;

            ns.OnDialogSysRegistered.Subscribe(s =>
            {
                s.ObserveEveryValueChanged(sGo => sGo.BlockingMask.activeSelf).Subscribe(CheckForVisibility)
                    .AddTo(compositeDisposable);
            }).AddTo(compositeDisposable);
        }

        /// <summary>
        /// Holds a single crosshair; a later registration replaces the earlier one.
        /// </summary>
        public void Register(CrosshairUISystem s)
        {
            crosshairUISystem = s;
        }

        public void ShowDefaultCursor()
        {
            if (crosshairUISystem != null) crosshairUISystem.Hide();
            Cursor.visible = true;
            // A null texture restores the default system cursor.
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        }
        public void SetActive()
        {
            isActive = true;
        }

        public void SetDeactive()
        {
            isActive = false;
        }

        /// <summary>
        /// Hide leaves every crosshair flag false; ShowCrosshair turns the default reticle back on.
        /// </summary>
        void CheckForVisibility(bool isOn)
        {
            if (!roomSystem.HasRoom)
            {
                return;
            }

            if (isOn)
            {
                crosshairUISystem.Hide();
            }
            else
            {
                crosshairUISystem.ShowCrosshair();
            }
        }
        /// <summary>
        /// Unlike HideCrosshair, this also hides the system cursor.
        /// </summary>
        public void HideCursor()
        {
            if (crosshairUISystem != null)
            {
                crosshairUISystem.IsActive = false;
                crosshairUISystem.Hide();
            }

            Cursor.visible = false;
        }
        public void HideCrosshair()
        {
            if (crosshairUISystem != null)
            {
                crosshairUISystem.IsActive = false;
                crosshairUISystem.Hide();
            }
        }
        public void ShowCrosshair()
        {
            if (crosshairUISystem != null)
            {
                crosshairUISystem.IsActive = true;
                crosshairUISystem.ShowCrosshair();
            }

            Cursor.visible = false;
        }

        public void ShowTextIcon()
        {
            Cursor.SetCursor(crosshairUISystem.TextTexture, Vector2.zero, CursorMode.Auto);
        }
        public void ShowCrosshairIcon()
        {
            // The hotspot (10.5, 10.5) is the point, measured from the texture's top-left, that
            // follows the mouse position.
            Cursor.SetCursor(crosshairUISystem.CrosshairCursorTexture, new Vector2(10.5f, 10.5f), CursorMode.Auto);
        }

        public void Dispose()
        {
        }
    }
}
