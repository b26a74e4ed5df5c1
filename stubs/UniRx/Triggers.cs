// Stand-in for UniRx.Triggers: components added on demand that publish a GameObject's Unity messages (Update, FixedUpdate, LateUpdate, 2D trigger enter and exit) as observables.
using System;
using System.Reactive.Subjects;
using UnityEngine;
using Unit = System.Reactive.Unit;

namespace UniRx.Triggers
{
    /// <summary>
    /// Components that turn a GameObject's Update, FixedUpdate, LateUpdate and 2D trigger enter and
    /// exit messages into observables. Each trigger is backed by a Subject that the matching Unity
    /// message feeds and that completes when the component is destroyed. The extension methods find
    /// the trigger on the object or add it on first use, so later calls share one subject. A null
    /// or destroyed target gives an empty observable.
    /// </summary>
    public abstract class ObservableTriggerBase : MonoBehaviour
    {
        protected virtual void RaiseOnCompletedOnDestroy() { }
        void OnDestroy() => RaiseOnCompletedOnDestroy();
    }

    public class ObservableUpdateTrigger : ObservableTriggerBase
    {
        readonly Subject<Unit> update = new Subject<Unit>();
        void Update() => update.OnNext(Unit.Default);
        public IObservable<Unit> UpdateAsObservable() => update;
        protected override void RaiseOnCompletedOnDestroy() => update.OnCompleted();
    }

    public class ObservableFixedUpdateTrigger : ObservableTriggerBase
    {
        readonly Subject<Unit> fixedUpdate = new Subject<Unit>();
        void FixedUpdate() => fixedUpdate.OnNext(Unit.Default);
        public IObservable<Unit> FixedUpdateAsObservable() => fixedUpdate;
        protected override void RaiseOnCompletedOnDestroy() => fixedUpdate.OnCompleted();
    }

    public class ObservableLateUpdateTrigger : ObservableTriggerBase
    {
        readonly Subject<Unit> lateUpdate = new Subject<Unit>();
        void LateUpdate() => lateUpdate.OnNext(Unit.Default);
        public IObservable<Unit> LateUpdateAsObservable() => lateUpdate;
        protected override void RaiseOnCompletedOnDestroy() => lateUpdate.OnCompleted();
    }

    public class ObservableTrigger2DTrigger : ObservableTriggerBase
    {
        readonly Subject<Collider2D> enter = new Subject<Collider2D>();
        readonly Subject<Collider2D> exit = new Subject<Collider2D>();
        void OnTriggerEnter2D(Collider2D other) => enter.OnNext(other);
        void OnTriggerExit2D(Collider2D other) => exit.OnNext(other);
        public IObservable<Collider2D> OnTriggerEnter2DAsObservable() => enter;
        public IObservable<Collider2D> OnTriggerExit2DAsObservable() => exit;
        protected override void RaiseOnCompletedOnDestroy() { enter.OnCompleted(); exit.OnCompleted(); }
    }

    public static partial class ObservableTriggerExtensions
    {
        public static IObservable<Unit> UpdateAsObservable(this Component component)
            => component == null ? System.Reactive.Linq.Observable.Empty<Unit>() : GetOrAdd<ObservableUpdateTrigger>(component).UpdateAsObservable();

        public static IObservable<Unit> FixedUpdateAsObservable(this Component component)
            => component == null ? System.Reactive.Linq.Observable.Empty<Unit>() : GetOrAdd<ObservableFixedUpdateTrigger>(component).FixedUpdateAsObservable();

        public static IObservable<Unit> LateUpdateAsObservable(this Component component)
            => component == null ? System.Reactive.Linq.Observable.Empty<Unit>() : GetOrAdd<ObservableLateUpdateTrigger>(component).LateUpdateAsObservable();

        public static IObservable<Collider2D> OnTriggerEnter2DAsObservable(this Component component)
            => component == null ? System.Reactive.Linq.Observable.Empty<Collider2D>() : GetOrAdd<ObservableTrigger2DTrigger>(component).OnTriggerEnter2DAsObservable();

        public static IObservable<Collider2D> OnTriggerExit2DAsObservable(this Component component)
            => component == null ? System.Reactive.Linq.Observable.Empty<Collider2D>() : GetOrAdd<ObservableTrigger2DTrigger>(component).OnTriggerExit2DAsObservable();

        public static IObservable<Collider2D> OnTriggerEnter2DAsObservable(this GameObject gameObject)
            => gameObject == null ? System.Reactive.Linq.Observable.Empty<Collider2D>() : GetOrAdd<ObservableTrigger2DTrigger>(gameObject.transform).OnTriggerEnter2DAsObservable();

        public static IObservable<Collider2D> OnTriggerExit2DAsObservable(this GameObject gameObject)
            => gameObject == null ? System.Reactive.Linq.Observable.Empty<Collider2D>() : GetOrAdd<ObservableTrigger2DTrigger>(gameObject.transform).OnTriggerExit2DAsObservable();

        static T GetOrAdd<T>(Component component) where T : Component
        {
            var trigger = component.GetComponent<T>();
            return trigger != null ? trigger : component.gameObject.AddComponent<T>();
        }
    }
}
