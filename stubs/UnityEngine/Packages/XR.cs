// Stand-in for UnityEngine.XR.XRSettings: this machine has no VR device unless the player or a test declares one
// (XRSettings.SetSupportedDevices); LoadDeviceByName takes effect on the next frame, as in Unity.
using System;
using System.Linq;

namespace UnityEngine.XR
{
	public static class XRSettings
	{
		static string[] supported = new string[0];
		static bool isEnabled;

		public static string loadedDeviceName { get; private set; } = "";
		public static bool enabled { get => isEnabled && loadedDeviceName.Length > 0; set => isEnabled = value; }

		// The VR devices this machine has (none by default).
		public static void SetSupportedDevices(params string[] devices) => supported = devices ?? new string[0];

		public static void LoadDeviceByName(string deviceName) => LoadDeviceByName(new[] { deviceName });

		// The first named device that is supported gets loaded ("None" or "" unloads).
		public static void LoadDeviceByName(string[] prioritizedDeviceNameList)
		{
			var names = prioritizedDeviceNameList ?? new string[0];
			EngineLoop.Post(() =>
			{
				foreach (var name in names)
				{
					if (string.IsNullOrEmpty(name) || string.Equals(name, "None", StringComparison.OrdinalIgnoreCase))
					{
						loadedDeviceName = "";
						return;
					}
					var found = supported.FirstOrDefault(d => string.Equals(d, name, StringComparison.OrdinalIgnoreCase));
					if (found != null)
					{
						loadedDeviceName = found;
						return;
					}
				}
			});
		}
	}
}
