/*
 * Booth item that, after the base Awake, fetches a child Videoable and only logs the object name
 * if none exists.
 */
namespace MelnoRex.StandDesigner.Model.Mono
{
    public class VideoWall : BoothItem
    {
        public Videoable Videoable;
        protected override void Awake()
        {
            base.Awake();

            Videoable = GetComponentInChildren<Videoable>();
            if(Videoable == null)
            {
                UnityEngine.Debug.Log("Videoable was null on item: " + transform.name);
            }
        }
    }
}
