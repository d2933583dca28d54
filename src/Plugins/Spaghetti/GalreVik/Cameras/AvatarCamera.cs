/*
 * Adds a direct on/off switch for the inherited camera's rendering.
 */
using UnityEngine;

namespace Plugins.Spaghetti.GalreVik.Cameras
{
    public class AvatarCamera:CameraBase
    {
        public void SetEnabled(bool setEnabled)
        {
            Camera.enabled = setEnabled;
        }
    }
}
