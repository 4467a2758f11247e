// Stand-in for Unity Addressables (com.unity.addressables): AssetReference and its load handle. Not Addressables; see README.
using System;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.AddressableAssets
{
    /// <summary>Refers to an asset by GUID; the host puts the asset under that GUID with Resources.Add. A load completes on a later frame.</summary>
    [Serializable]
    public class AssetReference
    {
        [SerializeField] string m_AssetGUID = "";

        public AssetReference() { }
        public AssetReference(string guid) => m_AssetGUID = guid;

        public virtual Object Asset { get; private set; }

        public virtual AsyncOperationHandle<TObject> LoadAssetAsync<TObject>()
        {
            var handle = new AsyncOperationHandle<TObject>(new AsyncOperation<TObject>());
            Player.Later(() =>
            {
                var asset = Resources.Load<Object>(m_AssetGUID);
                Asset = asset;
                handle.operation.Complete(asset is TObject found ? found : default);
            });
            return handle;
        }

        public virtual void ReleaseAsset() => Asset = null;
    }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    internal sealed class AsyncOperation<TObject>
    {
        internal bool done;
        internal TObject result;
        internal event Action completed;

        internal void Complete(TObject value)
        {
            result = value;
            done = true;
            completed?.Invoke();
        }
    }

    public struct AsyncOperationHandle<TObject>
    {
        internal readonly AsyncOperation<TObject> operation;

        internal AsyncOperationHandle(AsyncOperation<TObject> operation) => this.operation = operation;

        public TObject Result => operation.result;

        /// <summary>A handler added after completion runs at once.</summary>
        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add
            {
                var handle = this;
                if (operation.done) value(handle);
                else operation.completed += () => value(handle);
            }
            remove { }
        }
    }
}

namespace UnityEngine.ResourceManagement.ResourceLocations { internal static class Empty { } }
