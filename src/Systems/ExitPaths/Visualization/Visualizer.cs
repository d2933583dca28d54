using System;
using System.Collections.Generic;
using System.Linq;
using Systems.ExitPaths.Behaviours;
using Systems.ExitPaths.Data;
using UniRx;
using Zenject;

namespace Systems.ExitPaths.Visualization
{
    // Puts an exit button on every exit and shows each solution: its paths as lines, the sources left without one as icons.
    public class Visualizer : IDisposable
    {
        private readonly CompositeDisposable compositeDisposable = new CompositeDisposable();
        private readonly Subject<EmergencyExitButton> exitButtonCreated = new Subject<EmergencyExitButton>();
        private readonly Dictionary<Sink, EmergencyExitButton> buttons = new Dictionary<Sink, EmergencyExitButton>();
        private readonly EmergencyExitButton.Pool buttonPool;

        // The buttons made so far, then each new one.
        public IObservable<EmergencyExitButton> ExitButtonCreated =>
            exitButtonCreated.StartWith(buttons.Values.ToArray());

        [Inject]
        public Visualizer(Sinks sinks, EmergencyExitButton.Pool buttonPool, SolverSimple solver, PathLines lines, PathIcons icons)
        {
            this.buttonPool = buttonPool;
            foreach (Sink sink in sinks.All)
                CreateButton(sink);
            sinks.OnAdd.Subscribe(CreateButton).AddTo(compositeDisposable);

            solver.OnNewCalc.Subscribe(_ =>
            {
                lines.Clear();
                icons.Clear();
            }).AddTo(compositeDisposable);
            solver.OnCompleted.Subscribe(solution =>
            {
                lines.Draw(solution.Paths);
                icons.Show(solution);
            }).AddTo(compositeDisposable);
        }

        private void CreateButton(Sink sink)
        {
            if (buttons.ContainsKey(sink))
                return;

            EmergencyExitButton button = buttonPool.Spawn();
            button.Sink = sink;
            button.AnchorAt(sink.transform);
            buttons[sink] = button;
            exitButtonCreated.OnNext(button);
        }

        public void Dispose()
        {
            compositeDisposable?.Dispose();
        }
    }
}
