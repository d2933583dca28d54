/*
 * Sends every value the seat-count input field produces on to PlacementManager.SetSeatCountTo.
 * PlacementManager is injected, and Start subscribes to the field.
 */
using JetBrains.Annotations;
using Manager;
using Plugins.Spaghetti.GalreVik.UI.InputFields;
using UniRx;
using UnityEngine;
using Zenject;

namespace UI.DetailView
{
    /// <summary>
    ///     UI element that allows user to select seat count in Customize Window.
    /// </summary>
    [RequireComponent(typeof(TMPro.TMP_InputField))]
    public class SeatCountInputField : MonoBehaviour
    {
        private PlacementManager placementManager;

        [Inject]
        [UsedImplicitly]
        private void Inject(PlacementManager placementMgr)
        {
            placementManager = placementMgr;
        }

        private void Start()
        {
            var input = GetComponentInChildren<RangedIntegerInputFieldTMP>();

            // AddTo ends the subscription together with this component's GameObject, so destroyed
            // fields stop sending counts.
            input.IntegerValue
                 .Subscribe(count =>
                  {
                      placementManager.SetSeatCountTo(count);
                  })
                 .AddTo(this);
        }

        [System.Diagnostics.Conditional("DEBUG_SEATCOUNTINPUTFIELD")]
        private static void Log(string msg)
        {
        }
    }
}
