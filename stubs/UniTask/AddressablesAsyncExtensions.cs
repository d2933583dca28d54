// Stand-in for UniTask's Addressables support, written from the project's calls (handle.ToUniTask()):
// a UniTask<T> over the handle's Task.
using UnityEngine.ResourceManagement.AsyncOperations;

namespace Cysharp.Threading.Tasks
{
	public static class AddressablesAsyncExtensions
	{
		public static UniTask<T> ToUniTask<T>(this AsyncOperationHandle<T> handle) => new UniTask<T>(handle.Task);
	}
}
