/*
 * Keeps the first-person avatar placed in the current room and controls its mouse mode. Room
 * changes from RoomSystem start a spawn at the room's player spawn point, or at the room centre if
 * there is none. The avatar is pulled back to that point whenever its height drops to -5 or below.
 * Teleports switch the CharacterController off around the transform write and then announce
 * themselves on OnTeleportAvatar, while spawns announce on OnSpawnAvatar one frame after the
 * controller is enabled. EnableMouseMode and DisableMouseMode lock or free the cursor and switch
 * the crosshair.
 */
using System;
using System.Diagnostics;
using Manager;
using Model.Behaviour;
using UniRx;
using UnityEngine;
using UnityEngine.Scripting;
using UnityStandardAssets.Characters.FirstPerson;
using Zenject;
using Plugins.GalreVik.Cursors;
using Plugins.GalreVik.Scenes.Rooms;
using Plugins.Spaghetti.GalreVik.Util.Hardware;
using Plugins.Spaghetti.GalreVik.Util.NewInput;
using Plugins.Spaghetti.GalreVik.Util.SmartKeys;

namespace Systems
{
    [Preserve]
    public class AvatarSystem : ITickable, IInitializable, IDisposable
    {
        /// <summary>
        /// Public so other systems can read the avatar's transform, as InteractionSystem does for
        /// its range check.
        /// </summary>
        public readonly FirstPersonController Avatar;
        private readonly RoomSystem roomSystem;
        private readonly CameraSystem cameraSystem;
        private CursorSystem cursorSystem;
        /// <summary>
        /// Holds the room-change subscription and any fade subscription, and is released in
        /// Dispose.
        /// </summary>
        private readonly CompositeDisposable compositeDisposable = new CompositeDisposable();

        private readonly Subject<Unit> spawnSubject = new Subject<Unit>();
        public IObservable<Unit> OnSpawnAvatar => spawnSubject.AsObservable();

        private readonly Subject<Unit> teleportSubject = new Subject<Unit>();
        public IObservable<Unit> OnTeleportAvatar => teleportSubject.AsObservable();

        /// <summary>
        /// Forced to false with a notification after each spawn, so subscribers hear it even when
        /// the value was already false.
        /// </summary>
        public readonly ReactiveProperty<bool> ResettingAvatar = new ReactiveProperty<bool>(false);

        /// <summary>
        /// When false, Tick skips the exit-mouse-mode key check entirely.
        /// </summary>
        public bool ShouldCheckForMouse = true;

        /// <summary>
        /// The fade currently running, kept so that starting a new fade can cancel it first.
        /// </summary>
        private IDisposable activeFade;

        [Inject]
        public AvatarSystem(RoomSystem roomSys, FirstPersonController fpsController, CameraSystem cameraSys, CursorSystem cursorSys)
        {
            roomSystem = roomSys;
            Avatar = fpsController;
            cameraSystem = cameraSys;
            cursorSystem = cursorSys;
        }

        public void Initialize()
        {
            roomSystem.OnRoomChanged().Subscribe(OnRoomChanged).AddTo(compositeDisposable);
            // Pushes the avatar's height each time it changes, so the fall check runs only on
            // movement and not every frame.
            Avatar.ObserveEveryValueChanged(x => x.transform.position.y).Subscribe(CheckForNoClip);
            // A null room switches off the controller component until a real room arrives, and
            // this happens before the game object is activated.
            OnRoomChanged(null);
            Avatar.gameObject.SetActive(true);
        }

        private void CheckForNoClip(float yPos)
        {
            // The threshold is -5 world units, so y = -5.2 triggers a reset and y = -4.9 does not.
            if (yPos <= -5f)
            {
                UnityEngine.Debug.Log("Player is clipping trough floor. Setting back to default position.");

                if (roomSystem != null && roomSystem.Room != null)
                {
                    // Uses the same spawn-point-then-centre choice as Spawn but keeps the current
                    // rotation through the one-argument overload.
                    TeleportAvatar(roomSystem.Room.SpawnPointPlayer != null ? roomSystem.Room.SpawnPointPlayer.position : roomSystem.Room.CenterOfRoom.position);
                }
                else
                {
                    // With no room loaded, the avatar falls back to the world origin.
                    TeleportAvatar(Vector3.zero);
                }
            }
        }

        private void OnRoomChanged(Room room)
        {
            // A null room means no room is loaded, and a disabled component receives no Update
            // calls from Unity.
            if (room == null)
            {
                Avatar.enabled = false;
                return;
            }

            Spawn(room);
        }

        /// <summary>
        /// Declared async void, so OnRoomChanged returns before the teleport and the spawn event
        /// have happened.
        /// </summary>
        private async void Spawn(Room room)
        {
            var spawnPosition = room.SpawnPointPlayer != null ? room.SpawnPointPlayer.position : room.CenterOfRoom.position;
            // The controller is enabled now, and the teleport, the flag reset and the spawn event
            // follow on the next frame.
            Avatar.enabled = true;

            await Observable.NextFrame().GetAwaiter();
            // A spawn always faces the identity rotation, unlike the fall recovery, which keeps
            // the current facing.
            TeleportAvatar(spawnPosition, Quaternion.identity);
            ResettingAvatar.SetValueAndForceNotify(false);
            spawnSubject.OnNext(Unit.Default);

            // Re-renders the probe at the new position, but only if the avatar has one in its
            // children.
            var reflectionProbe = Avatar.GetComponentInChildren<ReflectionProbe>();
            if (reflectionProbe != null)
            {
                reflectionProbe.RenderProbe();
            }
        }

        public async void Tick()
        {
            if (!ShouldCheckForMouse)
            {
                return;
            }

            // Acts on the frame the ExitMouseMode key is released and defers the switch by one
            // more frame.
            if (SmartKeys.GetUp.ExitMouseMode)
            {
                await Observable.NextFrame().GetAwaiter();
                DisableMouseMode();
            }
        }

        /// <summary>
        /// FirstPersonRayCaster reads mouseModeActive to choose between right-click material
        /// picking and left-click door handling.
        /// </summary>
        public void DisableMouseMode()
        {
            Avatar.mouseModeActive = false;
            Avatar.m_MouseLook.SetCursorLock(false);
            cursorSystem.SetDeactive();
            cursorSystem.ShowDefaultCursor();
            cursorSystem.HideCrosshair();
        }

        public void EnableMouseMode()
        {
            Avatar.mouseModeActive = true;
            Avatar.m_MouseLook.SetCursorLock(true);
            cursorSystem.SetActive();
            cursorSystem.ShowCrosshair();
        }

        public void TeleportAvatar(Vector3 position)
        {
            TeleportAvatar(position, Avatar.transform.rotation);
        }

        public void TeleportAvatar(Vector3 position, Quaternion rotation)
        {
            // Unity's CharacterController keeps its own position, so it is switched off while the
            // transform is written directly.
            Avatar.m_CharacterController.enabled = false;
            TeleportAvatarWithoutFade(position, rotation);
            Avatar.m_CharacterController.enabled = true;
            // Raised after the controller is back on, so listeners see the final position.
            teleportSubject.OnNext(Unit.Default);
        }

        /// <summary>
        /// The move happens inside the fade-out callback, and any pending fade is disposed first so
        /// only the latest target applies. Unlike TeleportAvatar, it neither toggles the
        /// CharacterController nor raises the teleport event.
        /// </summary>
        private void TeleportAvatarWithFade(Vector3 position, Quaternion rotation)
        {
            activeFade?.Dispose();
            activeFade = cameraSystem.VRCam.SetEnabled(false).Subscribe(_ =>
            {
                Avatar.transform.position = position;
                Avatar.transform.rotation = rotation;
                // Replaces the stored fade with the fade-in, so a later call cancels that instead.
                activeFade = cameraSystem.VRCam.SetEnabled(true).Subscribe(__ => { });
            }).AddTo(compositeDisposable);
        }

        private void TeleportAvatarWithoutFade(Vector3 position, Quaternion rotation)
        {
            Avatar.transform.position = position;
            Avatar.transform.rotation = rotation;
        }

        /// <summary>
        /// Calls to this method are compiled only when DEBUG_AVATARSYSTEM is defined.
        /// </summary>
        [Conditional("DEBUG_AVATARSYSTEM")]
        private static void Log(string msg)
        {
        }

        public void Dispose()
        {
            compositeDisposable?.Dispose();
        }
    }
}
