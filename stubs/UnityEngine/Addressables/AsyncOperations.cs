// Stand-in for UnityEngine.ResourceManagement (Unity Addressables package), written for this project: operation handles.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus { None, Succeeded, Failed }

    public struct DownloadStatus
    {
        public long TotalBytes;
        public long DownloadedBytes;
        public bool IsDone;
        public float Percent => TotalBytes > 0 ? (float)DownloadedBytes / TotalBytes : IsDone ? 1f : 0f;
    }

    /// <summary>Runs its work when completed: during the next PlayerLoop.Step, or at once in WaitForCompletion.</summary>
    internal sealed class AsyncOp
    {
        readonly Func<object> m_work;
        readonly List<Action> m_callbacks = new List<Action>();
        internal object m_result;
        internal AsyncOperationStatus m_status;
        internal Exception m_error;
        internal AsyncOp(Func<object> work) { m_work = work; PlayerLoop.Post(Complete); }
        internal bool Done => m_status != AsyncOperationStatus.None;
        internal void Complete()
        {
            if (Done) return;
            try { m_result = m_work(); m_status = AsyncOperationStatus.Succeeded; }
            catch (Exception e)
            {
                m_error = e is System.Reflection.TargetInvocationException t ? t.InnerException : e;
                m_status = AsyncOperationStatus.Failed;
                Debug.LogError(m_error.GetType().Name + ": " + m_error.Message);
            }
            foreach (var cb in m_callbacks.ToArray()) PlayerLoop.Guard(cb);
            m_callbacks.Clear();
        }
        internal void OnCompleted(Action cb)
        {
            if (Done) PlayerLoop.Guard(cb); else m_callbacks.Add(cb);
        }
    }

    public struct AsyncOperationHandle : IEnumerator
    {
        internal AsyncOp m_op;
        internal AsyncOperationHandle(AsyncOp op) { m_op = op; }
        public bool IsValid() => m_op != null;
        public bool IsDone => m_op != null && m_op.Done;
        public AsyncOperationStatus Status => m_op?.m_status ?? AsyncOperationStatus.None;
        public object Result => m_op?.m_result;
        public Exception OperationException => m_op?.m_error;
        /// <summary>
        /// Only 0 or 1 here, unlike the real handle, which reports progress in between.
        /// </summary>
        public float PercentComplete => IsDone ? 1f : 0f;
        /// <summary>
        /// The byte counts stay 0 here, while the real handle reports the bytes to download and
        /// downloaded.
        /// </summary>
        public DownloadStatus GetDownloadStatus() => new DownloadStatus { IsDone = IsDone };
        public object WaitForCompletion() { m_op.Complete(); return m_op.m_result; }
        /// <summary>
        /// Removing a handler does nothing here, while the real event detaches it.
        /// </summary>
        public event Action<AsyncOperationHandle> Completed { add { var h = this; m_op.OnCompleted(() => value(h)); } remove { } }
        object IEnumerator.Current => null;
        bool IEnumerator.MoveNext() => !IsDone;
        void IEnumerator.Reset() { }
    }

    public struct AsyncOperationHandle<TObject> : IEnumerator
    {
        internal AsyncOp m_op;
        internal AsyncOperationHandle(AsyncOp op) { m_op = op; }
        public bool IsValid() => m_op != null;
        public bool IsDone => m_op != null && m_op.Done;
        public AsyncOperationStatus Status => m_op?.m_status ?? AsyncOperationStatus.None;
        /// <summary>The loaded object; default while not done or when the operation failed.</summary>
        public TObject Result => m_op != null && m_op.m_result is TObject r ? r : default;
        public Exception OperationException => m_op?.m_error;
        public float PercentComplete => IsDone ? 1f : 0f;
        public DownloadStatus GetDownloadStatus() => new DownloadStatus { IsDone = IsDone };
        /// <summary>Completes now (callbacks run) and returns Result; a failed load logs its error and returns default.</summary>
        public TObject WaitForCompletion() { m_op.Complete(); return Result; }
        public event Action<AsyncOperationHandle<TObject>> Completed { add { var h = this; m_op.OnCompleted(() => value(h)); } remove { } }
        public static implicit operator AsyncOperationHandle(AsyncOperationHandle<TObject> h) => new AsyncOperationHandle(h.m_op);
        object IEnumerator.Current => null;
        bool IEnumerator.MoveNext() => !IsDone;
        void IEnumerator.Reset() { }
    }
}

namespace UnityEngine.ResourceManagement.ResourceLocations
{
    public interface IResourceLocation { string PrimaryKey { get; } }
}

namespace UnityEngine.ResourceManagement.ResourceProviders
{
    public struct SceneInstance { }
}
