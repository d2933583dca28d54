using UnityEngine;

namespace Systems.ExitPaths.Visualization
{
    // An icon in the room that keeps itself in place.
    public abstract class PositionedIcon : MonoBehaviour
    {
        public abstract void Realign();
    }
}
