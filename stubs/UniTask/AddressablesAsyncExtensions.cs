// Stand-in for Cysharp UniTask (Cysharp.Threading.Tasks): awaiting Addressables operation handles.
using UnityEngine.ResourceManagement.AsyncOperations;

namespace Cysharp.Threading.Tasks
{
    public static class AddressablesAsyncExtensions
    {
        /// <summary>
        /// Result is read at once without waiting, unlike UniTask, which awaits the operation's
        /// completion.
        /// </summary>
        public static UniTask<T> ToUniTask<T>(this AsyncOperationHandle<T> handle) => new UniTask<T>(handle.Result);

        public static UniTask<T>.Awaiter GetAwaiter<T>(this AsyncOperationHandle<T> handle) => handle.ToUniTask().GetAwaiter();
    }
}
