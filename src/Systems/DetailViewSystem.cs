/*
 * Forwards show, hide and refresh requests to a DetailItemViewUISystem, which registers itself
 * after construction, and reports each show or hide through OnVisibilityChanged. Initialize
 * subscribes to the selection manager so that emptying the selection hides the view. That
 * subscription lives in a composite disposable, which Dispose releases. Until a UI system is
 * registered, Hide, Show and Refresh return at once and no visibility event fires.
 */
using System;
using System.Diagnostics;
using UI.DetailView;
using JetBrains.Annotations;
using Manager;
using UniRx;
using UnityEngine;
using UnityEngine.Scripting;
using Zenject;

namespace Systems
{
    [Preserve]
    public class DetailViewSystem : IInitializable, IDisposable
    {
        private readonly SelectionManager selectionManager;
        private DetailItemViewUISystem detailViewUISystem;
        public DetailItemViewUISystem DetailItemViewUISystem => detailViewUISystem;
        public IObservable<bool> OnVisibilityChanged => visibilityChangedSubject.AsObservable();
        private readonly CompositeDisposable compositeDisposable = new CompositeDisposable();
        private readonly Subject<bool> visibilityChangedSubject = new Subject<bool>();

        [Inject, UsedImplicitly]
        private DetailViewSystem(SelectionManager selectionMgr)
        {
            selectionManager = selectionMgr;
        }

        public void Initialize()
        {
            selectionManager.OnSelectionEmptied
                .Subscribe(_ => Hide())
                .AddTo(compositeDisposable);
        }

        public void RegisterDetailViewUISystem(DetailItemViewUISystem s)
        {
            // Replaces any earlier registration, so Hide, Show and Refresh use whichever UI system
            // was registered last.
            detailViewUISystem = s;
        }

        public DetailItemViewUISystem ItemViewUISystem => detailViewUISystem;

        public void Hide()
        {
            if (detailViewUISystem == null)
            {
                return;
            }
            
            detailViewUISystem.Hide();
            // Sent after the UI hides, with no check for a change, so subscribers get false even
            // when the view was already hidden.
            visibilityChangedSubject.OnNext(false);
        }

        public void Show(Main.Galmeno.Application.Model.Behaviour.Item item)
        {
            // A null item is ignored, so no true event fires for it.
            if (item == null)
            {
                return;
            }
            
            if (detailViewUISystem == null)
            {
                return;
            }

            detailViewUISystem.Show(item);
            visibilityChangedSubject.OnNext(true);
        }
		
        public void Refresh()
        {
            if (detailViewUISystem == null)
            {
                return;
            }
            
            detailViewUISystem.Refresh();
        }
		
        [Conditional("DEBUG_DETAILVIEWSYSTEM")]
        static void Log(string msg) {
        }

        public void Dispose()
        {
            compositeDisposable?.Dispose();
        }
    }
}
