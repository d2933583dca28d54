/*
 * Accepts Addressables handles and Unity AsyncOperations queued for loading progress tracking.
 */
using UnityEngine;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace Infrastructure.LoadingBar
{
    public interface ILoadingProgressSystem
    {
        public void Enqueue(AsyncOperationHandle op);
        public void Enqueue(AsyncOperation op);
    }
}
