/*
 * Plain data for a portal origin: project URL, scene name, preset name and respawn point.
 */
using UnityEngine;

namespace Systems
{
    public struct PortalOrigin
    {
        public string projectURL;
        public string sceneName;
        public string presetName;
        public Vector3 respawnPoint;
    }
}
