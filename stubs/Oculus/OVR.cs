// Stand-in for the Oculus Integration's rig components that the VR camera switches: they hold their switches, render nothing.
using UnityEngine;

public class OVRCameraRig : MonoBehaviour
{
	public bool disableEyeAnchorCameras;
}

public class OVRManager : MonoBehaviour { }
