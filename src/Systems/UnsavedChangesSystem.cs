/*
 * Tracks a single dirty flag. SetDirty and SetClean notify OnChange subscribers even when the
 * value is unchanged, so two SetDirty calls emit true twice.
 */
using System;
using UniRx;

namespace Systems
{
    public class UnsavedChangesSystem
    {
        public IObservable<bool> OnChange => dirty.AsObservable();
        public bool IsDirty => dirty.Value;
        private readonly ReactiveProperty<bool> dirty = new ReactiveProperty<bool>(false);

        public void SetDirty()
        {
            dirty.SetValueAndForceNotify(true);
        }
        
        public void SetClean()
        {
            dirty.SetValueAndForceNotify(false);
        }
    }
}
