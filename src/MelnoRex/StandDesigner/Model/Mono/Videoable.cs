/*
 * Plays a video on an in-world screen through an AVPro MediaPlayer controlled by 3D buttons. Each
 * frame a left-button release casts a ray from the avatar camera, and the hit transform chooses
 * play, pause, mute toggle or fullscreen toggle; a right click or Escape leaves fullscreen. Play
 * and mute state are published through ReactiveProperty fields that notify even when the value is
 * unchanged. The injected CameraSystem and AvatarSystem must be set before Update and
 * FullscreenSwitch run.
 */
using RenderHeads.Media.AVProVideo;
using Plugins.Spaghetti.GalreVik.Util.Hardware;
using UnityEngine;
using UniRx;
using Plugins.Spaghetti.GalreVik.Util.SmartKeys;
using Systems;
using Manager;
using Zenject;

namespace MelnoRex.StandDesigner.Model.Mono
{
    /// <summary>
    /// Guarantees that the GetComponent&lt;MediaPlayer&gt; call in Awake finds a player.
    /// </summary>
    [RequireComponent(typeof(MediaPlayer))]
    public class Videoable : MonoBehaviour
    {
        public MediaPlayer MediaPlayer;
        public Renderer targetRenderer;

        /// <summary>
        /// These are compared by reference with the raycast hit, so each button's collider must sit
        /// on exactly these transforms.
        /// </summary>
        public Transform PauseButton, PlayButton;
        public Transform MuteButton, MuteOffButton;
        public Transform FullscreenButton;

        public Camera Camera;

        public GameObject VideoControlsNormalSlot, VideoControlsFullscreenSlot;
        public GameObject VideoControlsParent;

        private const string colorUIHex = "#C3C3FF";
        private Color colorUI;
        
        public string videoURL = "";

        public ReactiveProperty<bool> VideoIsPlaying = new ReactiveProperty<bool> ( false );
        /// <summary>
        /// Starts true to match AudioMuted being set in Awake.
        /// </summary>
        public ReactiveProperty<bool> VideoMuted = new ReactiveProperty<bool> ( true );
        public ReactiveProperty<Camera> CameraToFullscreen = new ReactiveProperty<Camera>( );

        //Injections
        private Manager.CameraSystem camSys;
        private AvatarSystem avatarSys;

        [Inject] 
        private void Inject(Manager.CameraSystem camSys, AvatarSystem avatarSys)
        {
            this.camSys = camSys;
            this.avatarSys = avatarSys;
        }

        void Awake()
        {
            MediaPlayer = GetComponent<MediaPlayer>();
            // With auto open and auto start off, nothing loads until the first Play opens
            // videoURL.
            MediaPlayer.AutoOpen = false;
            MediaPlayer.AutoStart = false;
            MediaPlayer.AudioMuted = true;
            Camera = GetComponentInChildren<Camera>();

            ColorUtility.TryParseHtmlString(colorUIHex, out colorUI);

            DisableControls();

            Subscribe();

            PlayButton.gameObject.SetActive(true);
            PauseButton.gameObject.SetActive(false);

            MuteButton.gameObject.SetActive(true);
            MuteOffButton.gameObject.SetActive(false);
        }

        private void Update()
        {
            if (Mouse.Button.GetUp.Left)
            {
                RaycastHit hit;
                // The ray follows the avatar camera's forward axis, not the mouse position, so the
                // button at the screen center is the one picked; hits on any other transform do
                // nothing.
                if (Physics.Raycast(new Ray(camSys.AvatarCamera.transform.position, camSys.AvatarCamera.transform.forward), out hit ))
                {
                    if (hit.transform == PauseButton)
                    {
                        Pause();
                    }
                    else
                    if (hit.transform == PlayButton)
                    {
                        Play();
                    }
                    else
                    if (hit.transform == MuteButton || hit.transform == MuteOffButton)
                    {
                        Mute();
                    }
                    else
                    if (hit.transform == FullscreenButton)
                    {
                        FullscreenSwitch();
                    }
                }
            }
            else
            if (Mouse.Button.GetUp.Right || SmartKeys.GetUp.Key(KeyCode.Escape))
            {
                // Passing true also finds the component on inactive children. The toggle only runs
                // when fullscreen is already on, so this path can only leave fullscreen.
                DisplayIMGUI fullscreen = GetComponentInChildren<DisplayIMGUI>(true);
                if (fullscreen.enabled)
                {
                    FullscreenSwitch();
                }
            }
        }

        private void Subscribe()
        {
        }

        private void Mute()
        {
            // The player's own mute state decides the direction, and VideoMuted is updated to
            // match with a forced notification.
            if (MediaPlayer.Control.IsMuted())
            {
                MediaPlayer.Control.MuteAudio(false);
                MuteButton.gameObject.SetActive(false);
                MuteOffButton.gameObject.SetActive(true);
                VideoMuted.SetValueAndForceNotify(false);
            }
            else
            {
                MediaPlayer.Control.MuteAudio(true);
                MuteButton.gameObject.SetActive(true);
                MuteOffButton.gameObject.SetActive(false);
                VideoMuted.SetValueAndForceNotify(true);
            }
        }

        private void FullscreenSwitch()
        {
            DisplayIMGUI fullscreen = GetComponentInChildren<DisplayIMGUI>(true);
            // Entering fullscreen disables the avatar and its mouse checks; leaving restores both.
            if(!fullscreen.enabled)
            {
                fullscreen.enabled = true;
                avatarSys.Avatar.enabled = false;
                avatarSys.ShouldCheckForMouse = false;
            }
            else
            {
                fullscreen.enabled = false;
                avatarSys.Avatar.enabled = true;
                avatarSys.ShouldCheckForMouse = true;
            }
        }

        private void DeactivateHighlightsOnAllButtons()
        {
        }

        private void Play()
        {
            // Opens videoURL without autoplay only when no media is open, so the following Play
            // starts it. After SetNewVideoURL closes the media, the next Play reopens with the new
            // URL.
            if (!MediaPlayer.MediaOpened)
                MediaPlayer.OpenMedia(MediaPathType.AbsolutePathOrURL, videoURL, false);
            MediaPlayer.Play();

            PlayButton.gameObject.SetActive(false);
            PauseButton.gameObject.SetActive(true);

            VideoIsPlaying.SetValueAndForceNotify(true);
        }

        private void Pause()
        {
            MediaPlayer.Pause();

            PlayButton.gameObject.SetActive(true);
            PauseButton.gameObject.SetActive(false);

            VideoIsPlaying.SetValueAndForceNotify(false);
        }

        private void DisableControls()
        {
        }

        private void EnableControls()
        {
        }

        public string GetVideoURL()
        {
            // Reads the player's current media path, which can differ from videoURL until Play
            // opens the new one.
            return MediaPlayer.MediaPath.Path;
        }

        /// <summary>
        /// Returns false and changes nothing for a null or empty path.
        /// </summary>
        public bool SetNewVideoURL(string path)
        {
            if(IsAnyReferenceNull(path) || string.IsNullOrEmpty(path))
                return false;

            this.videoURL = path;
            Pause();
            MediaPlayer.CloseMedia();

            // The null-conditional skips walls without a StreamViewer parent, and the forced
            // notify fires even when the URL is unchanged.
            GetComponentInParent<global::Model.Behaviour.StreamViewer>()?.TargetStreamURL.SetValueAndForceNotify(path);

            return true;
        }

        private bool IsAnyReferenceNull(string path)
        {
            // The checks are combined with &&, so the result is true only when all three are true,
            // and each later check runs only after the earlier ones returned true.
            return IsRendererNull() && IsPathNull(path) && AreButtonsNull();
        }

        private bool IsRendererNull()
        {
            if (targetRenderer == null)
            {
                return true;
            }
            return false;
        }

        private bool IsPathNull(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                // Besides reporting the result, this hides the target renderer when the path is
                // null or empty.
                targetRenderer.enabled = false;
                return true;
            }
            return false;
        }

        private bool AreButtonsNull()
        {
            return false;
        }
    }
}
