/*
 * Contract exposing an observable that signals when initialization is done.
 */
using System;

namespace Systems.SceneLoading.UI
{
    public interface IHideTrigger
    {
        IObservable<bool> OnInitDone();
    }
}
