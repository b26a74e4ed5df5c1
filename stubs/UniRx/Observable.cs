// Stand-in for UniRx: the operators the game calls, handed to System.Reactive, on a scheduler whose clock is the player loop's game time.
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Reactive.Subjects;
using Rx = System.Reactive.Linq.Observable;
using Unit = System.Reactive.Unit;

namespace UniRx
{
    public static class Scheduler
    {
        /// <summary>Runs due work on the player loop: its clock is game time (Time.time), advanced each frame.</summary>
        public static IScheduler MainThread => MainThreadDispatcher.Instance.scheduler;
    }

    /// <summary>The hidden object that advances the main-thread scheduler and publishes each frame.</summary>
    public sealed class MainThreadDispatcher : UnityEngine.MonoBehaviour
    {
        static readonly DateTimeOffset Origin = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);
        static MainThreadDispatcher instance;
        internal HistoricalScheduler scheduler;
        internal readonly Subject<Unit> everyUpdate = new Subject<Unit>();

        internal static MainThreadDispatcher Instance
        {
            get
            {
                if (instance != null) return instance;
                var go = new UnityEngine.GameObject("MainThreadDispatcher") { hideFlags = UnityEngine.HideFlags.HideAndDontSave };
                DontDestroyOnLoad(go);
                instance = go.AddComponent<MainThreadDispatcher>();
                instance.scheduler = new HistoricalScheduler(Now);
                return instance;
            }
        }

        /// <summary>Game time to the millisecond, so that a step's float rounding does not put a due time off by a frame.</summary>
        static DateTimeOffset Now => Origin + TimeSpan.FromMilliseconds(Math.Round(UnityEngine.Time.time * 1000.0));

        void Update()
        {
            var now = Now;
            if (now > scheduler.Now) scheduler.AdvanceTo(now);
            everyUpdate.OnNext(Unit.Default);
        }

        void OnDestroy()
        {
            if (instance == this) instance = null;
            everyUpdate.OnCompleted();
        }
    }

    public static class Observable
    {
        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) => Rx.Where(source, predicate);

        /// <summary>UniRx's First is an operator: the first value, then completion.</summary>
        public static IObservable<T> First<T>(this IObservable<T> source) => Rx.FirstAsync(source);

        /// <summary>Lists of the values of each time span of game time.</summary>
        public static IObservable<IList<T>> Buffer<T>(this IObservable<T> source, TimeSpan timeSpan)
            => Rx.Buffer(source, timeSpan, Scheduler.MainThread);

        /// <summary>Each value with the game time it came at.</summary>
        public static IObservable<System.Reactive.Timestamped<T>> Timestamp<T>(this IObservable<T> source)
            => Rx.Timestamp(source, Scheduler.MainThread);
    }

    public static class ObserveExtensions
    {
        /// <summary>The selected value now, then once a frame whenever it changed; completes when a Unity source is destroyed.</summary>
        public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> propertySelector)
            where TSource : class
        {
            return Rx.Create<TProperty>(observer =>
            {
                var comparer = EqualityComparer<TProperty>.Default;
                var last = propertySelector(source);
                observer.OnNext(last);
                return MainThreadDispatcher.Instance.everyUpdate.Subscribe(new AnonymousObserver(() =>
                {
                    if (source == null || (source is UnityEngine.Object o && o == null)) { observer.OnCompleted(); return; }
                    var value = propertySelector(source);
                    if (comparer.Equals(value, last)) return;
                    last = value;
                    observer.OnNext(value);
                }, observer.OnCompleted));
            });
        }

        sealed class AnonymousObserver : IObserver<Unit>
        {
            readonly Action onNext, onCompleted;
            public AnonymousObserver(Action onNext, Action onCompleted) { this.onNext = onNext; this.onCompleted = onCompleted; }
            public void OnNext(Unit value) => onNext();
            public void OnError(Exception error) { }
            public void OnCompleted() => onCompleted();
        }
    }

    public static class ObservableExtensions
    {
        /// <summary>For the files that import UniRx without System; with System imported, this non-generic form
        /// is picked over Rx's generic one, so there is no ambiguity.</summary>
        public static IDisposable Subscribe(this IObservable<Unit> source, Action<Unit> onNext)
            => System.ObservableExtensions.Subscribe(source, onNext);
    }
}
