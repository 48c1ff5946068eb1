// Stand-in for UniRx, written for this project.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    public static class Observable
    {
        /// <summary>Emits 0 once, on the first frame at least dueTime (of Time.time) after subscribing.</summary>
        public static IObservable<long> Timer(TimeSpan dueTime) { return new TimerSource { due = (float)dueTime.TotalSeconds }; }
    }

    class TimerSource : IObservable<long>
    {
        internal float due;
        public IDisposable Subscribe(IObserver<long> observer)
        {
            UiDriver.Ensure();
            var t = new Timer { at = Time.time + due, observer = observer };
            Timer.all.Add(t);
            return t;
        }
    }

    /// <summary>A pending timer; dropped when disposed or when the object it was added to is destroyed.</summary>
    class Timer : IDisposable
    {
        internal static readonly List<Timer> all = new List<Timer>();
        internal float at;
        internal IObserver<long> observer;
        internal GameObject owner;
        public void Dispose() { all.Remove(this); }

        internal static void UpdateAll()
        {
            foreach (var t in all.ToArray())
            {
                if (!all.Contains(t)) continue;
                if ((object)t.owner != null && t.owner == null) { all.Remove(t); continue; }
                if (Time.time < t.at) continue;
                all.Remove(t);
                PlayerLoop.Guard(() => { t.observer.OnNext(0L); t.observer.OnCompleted(); });
            }
        }
    }

    class ActionObserver<T> : IObserver<T>
    {
        readonly Action<T> next;
        public ActionObserver(Action<T> next) { this.next = next; }
        public void OnNext(T value) { next(value); }
        public void OnError(Exception error) { throw error; }
        public void OnCompleted() { }
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) { return source.Subscribe(new ActionObserver<T>(onNext)); }
    }

    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            if (gameObject == null) disposable.Dispose();
            else if (disposable is Timer t) t.owner = gameObject;
            return disposable;
        }
    }
}
