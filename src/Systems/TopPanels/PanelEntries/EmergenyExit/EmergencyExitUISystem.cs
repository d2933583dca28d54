using JetBrains.Annotations;
using Systems.ExitPaths;
using Systems.ExitPaths.Visualization;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Systems.TopPanels.PanelEntries.EmergenyExit
{
    // The emergency exit panel: computes the exit paths, straightened (funnel) and smoothed as its toggles say.
    public class EmergencyExitUISystem : MonoBehaviour
    {
        public Button CalculateButton;
        public Toggle FunnelToggle;
        public Toggle SmoothToggle;

        private SolverSimple solver;

        [Inject, UsedImplicitly]
        private void Inject(SolverSimple solverSimple, Visualizer visualizer)
        {
            solver = solverSimple;
        }

        private void Start()
        {
            CalculateButton.OnClickAsObservable().Subscribe(_ => Calculate()).AddTo(this);
        }

        public void Calculate()
        {
            solver.UseFunnel(FunnelToggle.isOn);
            solver.UseSmooth(SmoothToggle.isOn);
            solver.StartSolve();
        }
    }
}
