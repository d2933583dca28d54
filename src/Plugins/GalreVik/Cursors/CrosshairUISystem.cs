/*
 * Picks and draws a centre-screen reticle. Each frame Update casts a ray through the middle of the
 * avatar camera's view, and a door-tagged hit, an other-avatar-layer hit or a miss sets one of
 * several boolean flags. OnGUI then turns those flags into textures drawn in one shared rectangle.
 * Zenject injects the camera and avatar manager, and the instance registers itself with the cursor
 * system and fullscreen helper, which drive it through IsActive and the public Show and Hide
 * methods.
 */
using System;
using Infrastructure;
using UnityEngine;
using UnityEngine.Serialization;
using Zenject;
using UniRx;
using Infrastructure.Layers;
using JetBrains.Annotations;
using Plugins.Spaghetti.GalreVik.Cameras;
using UI.Views;

namespace Plugins.GalreVik.Cursors
{
    public class CrosshairUISystem : MonoBehaviour, Cursors.ICrossHairUISystem
    {
        public Texture2D CrosshairTexture;
        public Texture2D UseTexture;
        public Texture2D ChatTexture;
        public Texture2D ViewTexture;
        public Texture2D TextTexture;
        public Texture2D CrosshairCursorTexture;

        /// <summary>
        /// Maximum hit distance in world units for the per-frame centre ray; anything farther away
        /// counts as a miss and triggers Reset.
        /// </summary>
        [HideInInspector]
        public float RayLength = 4;
        [HideInInspector]
        public float RayLengthViewable = 20;
        [FormerlySerializedAs("m_DefaultReticle")]
        [HideInInspector]
        public bool MDefaultReticle = true;
        [FormerlySerializedAs("m_showCursor")]
        [HideInInspector]
        public bool MShowCursorUse = true;
        public bool MShowCursorChat = true;
        public bool MShowCurorsViewable = true;


        /// <summary>
        /// Screen rectangle shared by every reticle texture; Awake and both Adjust methods rewrite
        /// it, and hover icons are drawn at whatever size it last had.
        /// </summary>
        private Rect mCrosshairRect;
        private Ray playerAim;
        private bool isDirty;

        /// <summary>
        /// Gates both Update and OnGUI; while false, no raycast runs and nothing is drawn.
        /// </summary>
        public bool IsActive;

        private readonly Mask usedMask = Mask.AllLayers - Layer.Player;
        private readonly Mask talkMask = new Mask(Layer.OtherAvatar);
        private bool mBIsCrosshairVisible = true;
        /// <summary>
        /// Reset force-notifies null here, so subscribers get null on every frame the ray misses,
        /// even when the value is already null.
        /// </summary>
        public ReactiveProperty<Model.Behaviour.StreamViewer> ChangedStreamViewer = new ReactiveProperty<Model.Behaviour.StreamViewer>();
        private AvatarCamera avatarCamera;
        private AvatarManager avatarManager;
        public const string UICameraID = "UICamera";

        /// <summary>
        /// Zenject calls this after the component exists; a null avatar manager is only logged, so
        /// other methods check it before use.
        /// </summary>
        [Inject, UsedImplicitly]
        void Inject(CursorSystem cursorSys, AvatarCamera avatarCam, ViewFullscreenHelper fullscreenHelper, AvatarManager avatarManager)
        {
            cursorSys.Register(this);
            fullscreenHelper.Register(this);
            avatarCamera = avatarCam;
            this.avatarManager = avatarManager;
            if (avatarManager == null)
            {
                Debug.Log("AvatarManager was null!");
            }
        }
        /// <summary>
        /// Returns to the plain crosshair: the rect is recentred only if the default reticle was
        /// off, then the crosshair flags are set and every hover flag is cleared. Update calls this
        /// on every miss, so highlight clearing and the null notification repeat each frame.
        /// </summary>
        private void Reset()
        {
            if (!MDefaultReticle)
            {
                AdjustRecticleToDefault();
            }

            MDefaultReticle = true;
            mBIsCrosshairVisible = true;
            MShowCursorUse = false;

            MShowCursorChat = false;
            MShowCurorsViewable = false;
            if (avatarManager != null) avatarManager.DeactivateAllHighlights();
            ChangedStreamViewer.SetValueAndForceNotify(null);
        }
        void Update()
        {
            if (avatarCamera == null || avatarCamera.Camera == null || !IsActive) { return; }
            // Viewport point (0.5, 0.5) is the centre of the camera view. The door tag is tested
            // before the avatar layer, so a door-tagged object on that layer gets the use icon.
            if (Physics.Raycast(avatarCamera.Camera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0)), out var hit, RayLength))
            {
                if (hit.collider.gameObject.CompareTag("Door"))
                {
                    AdjustForDoor();
                }
                else
                {
                    if (hit.collider.gameObject.layer.Equals((int)Layer.OtherAvatar))
                    {
                        AdjustForTalk(hit.transform);
                        return;
                    }
                    Reset();
                }
            }
            else
            {
                Reset();
            }
        }
        /// <summary>
        /// A null viewer changes nothing; otherwise the rect is doubled only when the viewable
        /// state is first entered, and observers are notified only when the viewer differs from the
        /// current value.
        /// </summary>
        void AdjustForView(Model.Behaviour.StreamViewer sv)
        {
            if (sv == null) { return; }
            if (!MShowCurorsViewable)
            {
                AdjustRecticleByCustomSize();
            }
            Hide();
            MShowCurorsViewable = true;
            if (ChangedStreamViewer.Value != sv)
            {
                ChangedStreamViewer.SetValueAndForceNotify(sv);
            }
        }
        /// <summary>
        /// Hide clears all highlights first, so only the avatar hit this frame stays highlighted.
        /// </summary>
        void AdjustForTalk(Transform otherPlayerTransform)
        {
            if (!MShowCursorChat)
            {
                AdjustRecticleByCustomSize();
            }
            Hide();
            MShowCursorChat = true;
            avatarManager.HighlightHitAvatar(otherPlayerTransform);
        }
        /// <summary>
        /// Hide clears every flag, including MShowCursorUse, so the flag is set again afterwards.
        /// Testing it before Hide doubles the rect once, when the door is first aimed at, rather
        /// than every frame.
        /// </summary>
        void AdjustForDoor()
        {
            if (!MShowCursorUse)
            {
                AdjustRecticleByCustomSize();
            }
            Hide();
            MShowCursorUse = true;
            if (avatarManager != null) avatarManager.DeactivateAllHighlights();
        }
        /// <summary>
        /// Centres the rect on the whole screen, e.g. a 32x32 texture on 1920x1080 gives (944,
        /// 524), then hides everything until Update or ShowCrosshair turns a symbol on.
        /// </summary>
        void Awake()
        {
            if (MDefaultReticle)
            {
                mCrosshairRect = new Rect((Screen.width - CrosshairTexture.width) / 2f, (Screen.height - CrosshairTexture.height) / 2f, CrosshairTexture.width, CrosshairTexture.height);
            }
            Hide();
        }
        /// <summary>
        /// Doubles the size and moves the corner up and left by the texture size, because width*2/2
        /// is just width. For example, a 32x32 texture at (944, 524) becomes 64x64 at (912, 492).
        /// </summary>
        void AdjustRecticleByCustomSize()
        {
            mCrosshairRect.size = new Vector2(CrosshairTexture.width * 2, CrosshairTexture.height * 2);
            mCrosshairRect.x -= (CrosshairTexture.width * 2) / 2;
            mCrosshairRect.y -= (CrosshairTexture.height * 2) / 2;
        }
        /// <summary>
        /// Centres the rect inside the camera's pixelRect rather than the whole screen; e.g.
        /// pixelRect (0, 0, 1280, 720) with a 32x32 texture gives (624, 344). Without a camera the
        /// rect keeps its previous values.
        /// </summary>
        void AdjustRecticleToDefault()
        {
            if (avatarCamera == null || avatarCamera.Camera == null) { return; }
            mCrosshairRect.size = new Vector2(CrosshairTexture.width, CrosshairTexture.height);
            mCrosshairRect.x = avatarCamera.Camera.pixelRect.x + (avatarCamera.Camera.pixelRect.width - CrosshairTexture.width) / 2;
            mCrosshairRect.y = avatarCamera.Camera.pixelRect.y + (avatarCamera.Camera.pixelRect.height - CrosshairTexture.height) / 2;
        }
        /// <summary>
        /// These Show methods leave one symbol flag set with the crosshair off; while IsActive and
        /// a camera exist, the next Update overwrites them from the raycast.
        /// </summary>
        public void ShowHand()
        {
            HideAll();
            MShowCursorUse = true;
        }
        public void ShowChatSymbol()
        {
            HideAll();
            MShowCursorChat = true;
        }
        public void ShowViewableSymbol()
        {
            HideAll();
            MShowCurorsViewable = true;
        }
        void HideAll()
        {
            mBIsCrosshairVisible = false;
            MDefaultReticle = false;
            MShowCursorChat = false;
            MShowCursorUse = false;
            MShowCurorsViewable = false;
        }
        public void ShowCrosshair()
        {
            HideAll();
            mBIsCrosshairVisible = true;
            MDefaultReticle = true;
        }
        /// <summary>
        /// Runs Reset for its side effects, such as recentring the rect and notifying null, then
        /// HideAll, so every flag ends false and nothing is drawn.
        /// </summary>
        public void Hide()
        {
            Reset();
            if (avatarManager != null) avatarManager.DeactivateAllHighlights();
            HideAll();
        }
        /// <summary>
        /// The default crosshair is repositioned and drawn first; at most one hover icon follows,
        /// with use taking priority over chat and chat over viewable.
        /// </summary>
        void OnGUI()
        {
            if (!IsActive) { return; }
            if (mBIsCrosshairVisible && MDefaultReticle)
            {
                AdjustRecticleToDefault();
                GUI.DrawTexture(mCrosshairRect, CrosshairTexture);
            }
            if (MShowCursorUse)
            {
                GUI.DrawTexture(mCrosshairRect, UseTexture);
                return;
            }
            if (MShowCursorChat)
            {
                GUI.DrawTexture(mCrosshairRect, ChatTexture);
                return;
            }
            if (MShowCurorsViewable)
            {
                GUI.DrawTexture(mCrosshairRect, ViewTexture);
            }
        }

        public void SetActive()
        {
            IsActive = true;
        }
        public void SetInactive()
        {
            IsActive = false;
        }
        /// <summary>
        /// UniRx's ReactiveProperty hands its current value to each new subscriber.
        /// </summary>
        public IObservable<Model.Behaviour.StreamViewer> StreamViewerObserver()
        {
           return ChangedStreamViewer;
        }
    }
}
