// Stand-in for RenderHeads' AVPro Video (namespace RenderHeads.Media.AVProVideo): a MediaPlayer that keeps the
// opened path and its play, pause and mute state and raises its events, but decodes and shows nothing;
// DisplayIMGUI and ApplyToMaterial are plain components.
using UnityEngine;
using UnityEngine.Events;

namespace RenderHeads.Media.AVProVideo
{
	public enum MediaPathType { AbsolutePathOrURL, RelativeToProjectFolder, RelativeToDataFolder, RelativeToPersistentDataFolder, RelativeToStreamingAssetsFolder }

	public class MediaPath
	{
		public MediaPath(string path, MediaPathType pathType) { Path = path; PathType = pathType; }
		public string Path { get; }
		public MediaPathType PathType { get; }
	}

	public enum ErrorCode { None = 0, LoadFailed = 100, DecodeFailed = 200 }

	public class MediaPlayerEvent : UnityEvent<MediaPlayer, MediaPlayerEvent.EventType, ErrorCode>
	{
		public enum EventType { MetaDataReady, ReadyToPlay, Started, FirstFrameReady, FinishedPlaying, Closing, Error, Paused, Unpaused }
	}

	public interface IMediaControl
	{
		bool IsPlaying();
		bool IsPaused();
		bool IsMuted();
		void MuteAudio(bool mute);
	}

	public class MediaPlayer : MonoBehaviour, IMediaControl
	{
		public bool AutoOpen = true;
		public bool AutoStart = true;
		public bool AudioMuted;
		bool playing;

		public MediaPath MediaPath { get; private set; } = new MediaPath("", MediaPathType.AbsolutePathOrURL);
		public bool MediaOpened { get; private set; }
		public IMediaControl Control => this;
		public MediaPlayerEvent Events { get; } = new MediaPlayerEvent();

		public bool OpenMedia(MediaPathType pathType, string path, bool autoPlay = true)
		{
			MediaPath = new MediaPath(path, pathType);
			if (string.IsNullOrEmpty(path))
				return false;
			MediaOpened = true;
			Events.Invoke(this, MediaPlayerEvent.EventType.ReadyToPlay, ErrorCode.None);
			if (autoPlay)
				Play();
			return true;
		}

		public void CloseMedia()
		{
			if (MediaOpened)
				Events.Invoke(this, MediaPlayerEvent.EventType.Closing, ErrorCode.None);
			MediaOpened = playing = false;
		}

		public void Play()
		{
			if (!MediaOpened || playing)
				return;
			playing = true;
			Events.Invoke(this, MediaPlayerEvent.EventType.Started, ErrorCode.None);
		}

		public void Pause()
		{
			if (!playing)
				return;
			playing = false;
			Events.Invoke(this, MediaPlayerEvent.EventType.Paused, ErrorCode.None);
		}

		public bool IsPlaying() => playing;
		public bool IsPaused() => MediaOpened && !playing;
		public bool IsMuted() => AudioMuted;
		public void MuteAudio(bool mute) => AudioMuted = mute;
	}

	public class DisplayIMGUI : MonoBehaviour
	{
		public MediaPlayer Player;
	}

	public class ApplyToMaterial : MonoBehaviour
	{
		public MediaPlayer Player;
		public Material Material;
		public void ForceUpdate() { }
	}
}
