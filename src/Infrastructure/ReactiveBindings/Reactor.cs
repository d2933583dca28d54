using System;
using UniRx;

namespace Infrastructure.ReactiveBindings
{
    /// <summary>
    /// A stream bound by a Reactor or Presenter: Bind(stream).Call(...), .To(...) or .OnComplete(...)
    /// subscribes, and the owner keeps the subscription until it is disposed.
    /// </summary>
    public class Binding<T>
    {
        private readonly IObservable<T> source;
        private readonly CompositeDisposable owner;

        public Binding(IObservable<T> source, CompositeDisposable owner)
        {
            this.source = source;
            this.owner = owner;
        }

        public void Call(Action action)
        {
            owner.Add(source.Subscribe(_ => action()));
        }

        public void Call(Action<T> action)
        {
            owner.Add(source.Subscribe(action));
        }

        public void To(Action action)
        {
            Call(action);
        }

        public void To(Action<T> action)
        {
            Call(action);
        }

        public void OnComplete(Action action)
        {
            owner.Add(source.Subscribe(_ => { }, action));
        }
    }

    /// <summary>
    /// Base of the services that react to streams; their bindings end when the service is disposed.
    /// </summary>
    public abstract class Reactor : IDisposable
    {
        protected readonly CompositeDisposable Bindings = new CompositeDisposable();

        protected Binding<T> Bind<T>(IObservable<T> source)
        {
            return new Binding<T>(source, Bindings);
        }

        public void Dispose()
        {
            Bindings.Dispose();
        }
    }
}
