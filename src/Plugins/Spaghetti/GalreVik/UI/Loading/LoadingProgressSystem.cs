using System;
using System.Collections.Generic;
using Infrastructure.LoadingBar;
using UnityEngine;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace Plugins.Spaghetti.GalreVik.UI.Loading
{
    /// <summary>
    /// Keeps the running load operations; isLoading is true while any of them is not done.
    /// </summary>
    public class LoadingProgressSystem : ILoadingProgressSystem
    {
        public bool isLoading;
        private readonly List<Func<bool>> pending = new List<Func<bool>>();

        public void Enqueue(AsyncOperationHandle op)
        {
            Add(() => op.IsDone);
            op.Completed += _ => Refresh();
        }

        public void Enqueue(AsyncOperation op)
        {
            Add(() => op.isDone);
            op.completed += _ => Refresh();
        }

        public void ForceDequeueAll()
        {
            pending.Clear();
            isLoading = false;
        }

        private void Add(Func<bool> isDone)
        {
            pending.Add(isDone);
            Refresh();
        }

        private void Refresh()
        {
            pending.RemoveAll(isDone => isDone());
            isLoading = pending.Count > 0;
        }
    }
}
