// Stand-in for UnityEngine.XR.XRSettings: this machine has no VR device, so LoadDeviceByName loads none and XR
// stays off.
namespace UnityEngine.XR
{
	public static class XRSettings
	{
		public static string loadedDeviceName => "";
		public static bool enabled { get => false; set { } }

		public static void LoadDeviceByName(string deviceName) { }
	}
}
