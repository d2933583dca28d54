using RenderHeads.Media.AVProVideo;
using UniRx;
using UnityEngine;

namespace Model.Behaviour
{
    /// <summary>
    /// An in-world screen that shows a stream: the URL set on it is opened in its media player.
    /// </summary>
    [RequireComponent(typeof(MediaPlayer))]
    public class StreamViewer : MonoBehaviour
    {
        [SerializeField] private Renderer targetAppliedRenderer;

        public ReactiveProperty<string> TargetStreamURL { get; } = new ReactiveProperty<string>("");

        public MediaPlayer MediaPlayer => GetComponent<MediaPlayer>();

        public Renderer TargetAppliedRenderer => targetAppliedRenderer != null ? targetAppliedRenderer : GetComponentInChildren<Renderer>();

        private void Awake()
        {
            TargetStreamURL.Where(url => !string.IsNullOrEmpty(url))
                .Subscribe(url => MediaPlayer.OpenMedia(MediaPathType.AbsolutePathOrURL, url, true))
                .AddTo(this);
        }

        public void SetStreamURL(string url)
        {
            TargetStreamURL.Value = url;
        }
    }
}
