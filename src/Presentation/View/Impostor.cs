/*
 * Holds three textures set in the Inspector; it has no behaviour.
 */
using UnityEngine;

namespace Presentation.View
{
    public class Impostor : MonoBehaviour
    {
        public Texture2D OrigMat;

        public Texture2D OrigEmission;
        public Texture2D SelectMat;
    }
}
