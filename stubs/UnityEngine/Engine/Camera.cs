// Stand-in for UnityEngine.Camera: renders nothing, but its projection is real. Screen, viewport and world points
// and rays are computed from the camera's transform (position and rotation; the camera looks along its +Z),
// fieldOfView (vertical, degrees) or orthographicSize, the clip planes, its normalized viewport rect and the screen
// size (Screen.width/height, or the target texture's). Also Canvas.worldCamera, which needs the Camera type.
using System;
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	public sealed class Camera : Behaviour
	{
		float? fixedAspect;

		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
		public RenderTexture targetTexture { get; set; }
		public int targetDisplay { get; set; }

		public static Camera current => null;

		// The enabled camera tagged "MainCamera" on an active object, else the first enabled camera.
		public static Camera main
		{
			get
			{
				var all = allCameras;
				return all.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? all.FirstOrDefault();
			}
		}

		public static Camera[] allCameras =>
			GameObject.AllObjects.ToArray()
				.Where(go => !go.isDestroyed && go.activeInHierarchy)
				.SelectMany(go => go.ComponentList.OfType<Camera>())
				.Where(c => c.enabled && !c.isDestroyed)
				.ToArray();

		float TargetWidth => targetTexture != null ? targetTexture.width : Screen.width;
		float TargetHeight => targetTexture != null ? targetTexture.height : Screen.height;

		public Rect pixelRect
		{
			get
			{
				float w = TargetWidth, h = TargetHeight;
				float x0 = Mathf.Clamp01(rect.xMin), y0 = Mathf.Clamp01(rect.yMin), x1 = Mathf.Clamp01(rect.xMax), y1 = Mathf.Clamp01(rect.yMax);
				return new Rect(x0 * w, y0 * h, (x1 - x0) * w, (y1 - y0) * h);
			}
			set
			{
				float w = TargetWidth, h = TargetHeight;
				rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h);
			}
		}

		public int pixelWidth => (int)pixelRect.width;
		public int pixelHeight => (int)pixelRect.height;

		public float aspect
		{
			get
			{
				if (fixedAspect.HasValue)
					return fixedAspect.Value;
				var r = pixelRect;
				return r.height > 0f ? r.width / r.height : 1f;
			}
			set => fixedAspect = value;
		}

		Vector3 Position => transform.position;
		Quaternion Rotation => transform.rotation;
		float TanHalf => (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180.0);

		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (!orthographic)
					return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
				float h = orthographicSize, w = h * aspect;
				return Matrix4x4.Ortho(-w, w, -h, h, nearClipPlane, farClipPlane);
			}
			set { }
		}

		// A viewport point (0..1 over the camera's rect) at z units in front of the camera, in camera-local space.
		Vector3 LocalFromViewport(float vx, float vy, float z)
		{
			float nx = vx * 2f - 1f, ny = vy * 2f - 1f;
			if (orthographic)
				return new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, z);
			float t = TanHalf;
			return new Vector3(nx * t * aspect * z, ny * t * z, z);
		}

		Vector3 ViewportFromLocal(Vector3 local)
		{
			if (orthographic)
				return new Vector3((local.x / (orthographicSize * aspect) + 1f) * 0.5f, (local.y / orthographicSize + 1f) * 0.5f, local.z);
			float t = TanHalf, z = local.z;
			if (Math.Abs(z) < 1e-12f)
				z = 1e-12f;
			return new Vector3((local.x / (z * t * aspect) + 1f) * 0.5f, (local.y / (z * t) + 1f) * 0.5f, local.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			var r = pixelRect;
			return new Vector3(r.width != 0f ? (position.x - r.x) / r.width : 0f, r.height != 0f ? (position.y - r.y) / r.height : 0f, position.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			var r = pixelRect;
			return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position) => Position + Rotation * LocalFromViewport(position.x, position.y, position.z);
		public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));
		public Vector3 WorldToViewportPoint(Vector3 position) => ViewportFromLocal(Quaternion.Inverse(Rotation) * (position - Position));
		public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));

		// The ray starts on the near plane, as in Unity.
		public Ray ViewportPointToRay(Vector3 position)
		{
			var near = LocalFromViewport(position.x, position.y, nearClipPlane);
			var dir = orthographic ? Vector3.forward : near;
			return new Ray(Position + Rotation * near, Rotation * dir);
		}

		public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));

		public void Render() { }
		public void CopyFrom(Camera other)
		{
			fieldOfView = other.fieldOfView;
			orthographic = other.orthographic;
			orthographicSize = other.orthographicSize;
			nearClipPlane = other.nearClipPlane;
			farClipPlane = other.farClipPlane;
			rect = other.rect;
			depth = other.depth;
			cullingMask = other.cullingMask;
			clearFlags = other.clearFlags;
			backgroundColor = other.backgroundColor;
			targetTexture = other.targetTexture;
			transform.position = other.transform.position;
			transform.rotation = other.transform.rotation;
		}
	}

	public sealed partial class Canvas
	{
		public Camera worldCamera { get; set; }
	}
}
