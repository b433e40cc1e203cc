// Stand-in for Unity Addressables (UnityEngine.AddressableAssets, UnityEngine.ResourceManagement): loads from the same asset store as Resources.
using System;
using System.Threading.Tasks;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus
    {
        None,
        Succeeded,
        Failed
    }

    public readonly struct AsyncOperationHandle<TObject>
    {
        public TObject Result { get; }
        public AsyncOperationStatus Status { get; }
        public bool IsDone => Status != AsyncOperationStatus.None;
        public Task<TObject> Task => System.Threading.Tasks.Task.FromResult(Result);

        public AsyncOperationHandle(TObject result, AsyncOperationStatus status)
        {
            Result = result;
            Status = status;
        }
    }
}

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        /// <summary>
        /// Loads synchronously from Resources, using the key's string as a path, and returns an
        /// already finished handle; real Addressables resolves the key through its catalog and
        /// completes asynchronously.
        /// </summary>
        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key)
        {
            var path = key?.ToString();
            var asset = string.IsNullOrEmpty(path) ? null : Resources.Load(path, typeof(TObject));
            if (asset == null)
            {
                Debug.LogError($"Addressables: no asset for key '{key}' of type {typeof(TObject).Name}.");
                return new AsyncOperationHandle<TObject>(default, AsyncOperationStatus.Failed);
            }
            return new AsyncOperationHandle<TObject>((TObject)(object)asset, AsyncOperationStatus.Succeeded);
        }
    }

    [Serializable]
    public class AssetReference
    {
        [SerializeField] private string m_AssetGUID = "";

        public AssetReference()
        {
        }

        public AssetReference(string guid)
        {
            m_AssetGUID = guid;
        }

        public string AssetGUID => m_AssetGUID;
        public virtual object RuntimeKey => m_AssetGUID;
        public Object Asset { get; private set; }
        public bool IsDone { get; private set; }

        public AsyncOperationHandle<TObject> LoadAssetAsync<TObject>()
        {
            var handle = Addressables.LoadAssetAsync<TObject>(RuntimeKey);
            Asset = handle.Result as Object;
            IsDone = true;
            return handle;
        }

        public void ReleaseAsset()
        {
            Asset = null;
            IsDone = false;
        }
    }
}
