/*
 * Clicking the required Clickable flips this button half a turn around x and swaps the active
 * state of each assigned wall part. If every slot is null, the prefab is instantiated into slot 0,
 * and later clicks toggle that instance. WallIsActive is flipped on every click that passes the
 * empty-array check.
 */
using JetBrains.Annotations;
using Plugins.Spaghetti.GalreVik.Behaviour;
using UniRx;
using UnityEngine;
using Zenject;

using System.Linq;

namespace Model.Behaviour
{
    [RequireComponent(typeof(Clickable))]
    public class WallActivateButton : MonoBehaviour
    {
        public bool WallIsActive = true;
        
        public GameObject[] WallParts;

        public GameObject PrefabWall;
        
        public Transform OriginPos;

        private Clickable clickable;

        [UsedImplicitly]
        [Inject]
        private void Inject()
        {
            clickable = GetComponent<Clickable>();
            // Subscribing in the injection method ties the click handler's lifetime to this object
            // through AddTo.
            clickable.OnClickAsObservable().Subscribe(_ => OnClick()).AddTo(this);
        }

        private void OnClick()
        {
            // The rotation happens before any check, so it also happens when the array is empty.
            transform.Rotate(new Vector3(180, 0, 0));

            if (WallParts.Length == 0)
            {
                Debug.LogError("Missing wallParts");
                return;
            }

            if (WallParts.Any(w => w != null))
            {
                foreach (var wall in WallParts)
                {
                    if (wall == null)
                    {
                        Debug.LogError("part is null. Skip");

                        continue;
                    }

                    // Each part is flipped on its own, so parts in mixed states stay mixed, only
                    // inverted.
                    wall.SetActive(!wall.activeSelf);
                }
            }
            else if (PrefabWall != null)
            {
                // The new wall is placed at OriginPos under the button's parent, and storing it in
                // slot 0 lets the next click take the toggle branch.
                var wallObj = Instantiate(PrefabWall, OriginPos.position, Quaternion.identity, transform.parent);
                wallObj.name = "Trennwand";
                WallParts[0] = wallObj;
            }
            else
            {
                Debug.LogError("Neither a wall nor a wall prefab is assigned");
            }

            WallIsActive = !WallIsActive;
        }
        
        [System.Diagnostics.Conditional("DEBUG_WALLACTIVATEBUTTON")]
        private static void Log(string msg)
        {
        }
    }
}
