/*
 * Holds the current Event in a reactive property that starts with an empty Event, and pushes each
 * change to subscribers of OnEventChanged. SetEvent and Clear both force the notification, so
 * subscribers are told even when the value set equals the previous one.
 */
using System;
using JetBrains.Annotations;
using UniRx;
using Plugins.Spaghetti.GalreVik.Util.CodeContracts;

namespace Systems.Persistence.MessagePacks {
    public class ActiveEvent {
        private readonly ReactiveProperty<Event> current = new ReactiveProperty<Event>(new Event());

        public IObservable<Event> OnEventChanged
        {
            get { return current.AsObservable(); }
        }

        [NotNull]
        public Event Event
        {
            get {
                return current.Value;
            }
        }
        
        public void SetEvent([NotNull] Event e) {
            Requires.NotNull(e);
            current.SetValueAndForceNotify(e);
        }

        public void Clear() {
            current.SetValueAndForceNotify(new Event());
        }
    }
}
