// Stand-in for UnityEngine.AddressableAssets (Unity Addressables package), written for this project: assets read from Assets/ by key.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.AddressableAssets.ResourceLocators;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.AddressableAssets.ResourceLocators
{
    public interface IResourceLocator { string LocatorId { get; } }
    internal sealed class FolderLocator : IResourceLocator { public string LocatorId => "Assets"; }
}

namespace UnityEngine.AddressableAssets
{
    public class InvalidKeyException : Exception
    {
        public object Key { get; }
        public Type Type { get; }
        public InvalidKeyException(object key, Type type) : base("No Location found for Key=" + key + ", Type=" + type) { Key = key; Type = type; }
    }

    /// <summary>Key = file name without extension anywhere under Assets/. TextAsset: a .json/.txt file; GameObject: a view
    /// file (the prefab template); Sprite: always an empty Sprite named by the key (fails only for ""); Material/Shader: by name.</summary>
    public static class Addressables
    {
        public enum MergeMode { None = 0, UseFirst = 0, Union = 1, Intersection = 2 }

        static AsyncOperationHandle<T> Op<T>(Func<object> work) => new AsyncOperationHandle<T>(new AsyncOp(work));

        public static AsyncOperationHandle<IResourceLocator> InitializeAsync() => Op<IResourceLocator>(() => new FolderLocator());
        public static AsyncOperationHandle<IResourceLocator> InitializeAsync(bool autoReleaseHandle) => InitializeAsync();
        /// <summary>
        /// Fixed results here: no catalog update is ever found and every download size is 0, where
        /// the real package checks remote catalogs and the bundle cache.
        /// </summary>
        public static AsyncOperationHandle<List<string>> CheckForCatalogUpdates(bool autoReleaseHandle = true) => Op<List<string>>(() => new List<string>());
        public static AsyncOperationHandle<List<IResourceLocator>> UpdateCatalogs(IEnumerable<string> catalogs = null, bool autoReleaseHandle = true)
            => Op<List<IResourceLocator>>(() => new List<IResourceLocator>());
        public static AsyncOperationHandle<long> GetDownloadSizeAsync(object key) => Op<long>(() => 0L);
        public static AsyncOperationHandle<long> GetDownloadSizeAsync(IEnumerable keys) => Op<long>(() => 0L);
        public static AsyncOperationHandle DownloadDependenciesAsync(IEnumerable keys, MergeMode mode, bool autoReleaseHandle = false) => Op<object>(() => null);
        public static AsyncOperationHandle DownloadDependenciesAsync(object key, bool autoReleaseHandle = false) => Op<object>(() => null);

        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key)
            => Op<TObject>(() => Assets.Load(typeof(TObject), key as string ?? key?.ToString()));

        public static AsyncOperationHandle<GameObject> InstantiateAsync(object key, Transform parent = null, bool instantiateInWorldSpace = false, bool trackHandle = true)
            => Op<GameObject>(() => Object.Instantiate((GameObject)Assets.Load(typeof(GameObject), key as string ?? key?.ToString()), parent, instantiateInWorldSpace));
        public static AsyncOperationHandle<GameObject> InstantiateAsync(object key, Vector3 position, Quaternion rotation, Transform parent = null, bool trackHandle = true)
            => Op<GameObject>(() => Object.Instantiate((GameObject)Assets.Load(typeof(GameObject), key as string ?? key?.ToString()), position, rotation, parent));

        /// <summary>
        /// Release does nothing here; the real package lowers the reference count and can unload
        /// the asset.
        /// </summary>
        public static void Release(AsyncOperationHandle handle) { }
        public static void Release<TObject>(AsyncOperationHandle<TObject> handle) { }
        public static void Release<TObject>(TObject obj) { }
        /// <summary>
        /// Destroys any instance given, while the real method releases only instances Addressables
        /// created and returns false for others.
        /// </summary>
        public static bool ReleaseInstance(GameObject instance) { Object.Destroy(instance); return instance != null; }
    }
}
