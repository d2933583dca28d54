/*
 * Holds a portal transform, spawn point and render texture, with no behaviour.
 */
using UnityEngine;

public class PreviewRoom : MonoBehaviour
{
    public Transform portalTransform;
    public Vector3 spawnPoint;
    public RenderTexture renderTexture;
}
