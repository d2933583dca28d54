using System;
using UniRx;
using UnityEngine;

namespace Plugins.Spaghetti.GalreVik.Behaviour
{
    /// <summary>
    /// An object in the room that reacts to a click in the top view: DragSelectionHandler calls Click instead of
    /// selecting, and the owners of the object hear of it through OnClickAsObservable.
    /// </summary>
    public class Clickable : MonoBehaviour
    {
        private readonly Subject<Unit> clicked = new Subject<Unit>();

        public IObservable<Unit> OnClickAsObservable() => clicked;

        public void Click() => clicked.OnNext(Unit.Default);
    }
}
