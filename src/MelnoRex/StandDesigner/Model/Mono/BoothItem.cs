using UnityEngine;

namespace MelnoRex.StandDesigner.Model.Mono
{
    /// <summary>
    /// A part of a booth (roll-up, video wall ...) whose texture, colour and video a .booth file sets; Id is its number in the file.
    /// </summary>
    public abstract class BoothItem : MonoBehaviour
    {
        public int Id;

        protected virtual void Awake()
        {
        }
    }
}
