/*
 * Contract for whatever supplies the GameObject used as the avatar's camera.
 */
using UnityEngine;

public interface ICameraSystem
{
    public GameObject GetAvatarCamera();
}
