// Replacement for the UniRx library (UniRx, UniRx.Triggers): the reactive types, operators and engine
// hooks that the game calls, each handing on to System.Reactive. Interval and EveryUpdate run on the
// engine's frames.
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public struct Unit
    {
        public static readonly Unit Default = default;
    }

    public class Subject<T> : IObservable<T>, IObserver<T>
    {
        readonly System.Reactive.Subjects.Subject<T> inner = new System.Reactive.Subjects.Subject<T>();
        public void OnNext(T value) => inner.OnNext(value);
        public void OnError(Exception error) => inner.OnError(error);
        public void OnCompleted() => inner.OnCompleted();
        public IDisposable Subscribe(IObserver<T> observer) => inner.Subscribe(observer);
    }

    /// <summary>Emits its value on subscribe, then on change only.</summary>
    public class ReactiveProperty<T> : IObservable<T>
    {
        T value;
        readonly System.Reactive.Subjects.Subject<T> changes = new System.Reactive.Subjects.Subject<T>();
        public ReactiveProperty() { }
        public ReactiveProperty(T initialValue) => value = initialValue;

        public T Value
        {
            get => value;
            set
            {
                if (!EqualityComparer<T>.Default.Equals(this.value, value)) SetValueAndForceNotify(value);
            }
        }

        public void SetValueAndForceNotify(T value)
        {
            this.value = value;
            changes.OnNext(value);
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            observer.OnNext(value);
            return changes.Subscribe(observer);
        }

        /// <summary>
        /// A null value gives null here, where UniRx returns the text "(null)".
        /// </summary>
        public override string ToString() => value?.ToString();
    }

    public class IntReactiveProperty : ReactiveProperty<int>
    {
        public IntReactiveProperty() { }
        public IntReactiveProperty(int initialValue) : base(initialValue) { }
    }

    public class BoolReactiveProperty : ReactiveProperty<bool>
    {
        public BoolReactiveProperty() { }
        public BoolReactiveProperty(bool initialValue) : base(initialValue) { }
    }

    public static class Observable
    {
        // A virtual clock advanced by the scaled frame time, so a paused game stops its timers.
        static HistoricalScheduler clock = new HistoricalScheduler();
        static long ticks;
        static readonly System.Reactive.Subjects.Subject<long> frames = new System.Reactive.Subjects.Subject<long>();

        internal static void Restart()
        {
            clock = new HistoricalScheduler();
            ticks = 0;
        }

        internal static void Tick(float deltaTime)
        {
            frames.OnNext(Time.frameCount);
            ticks += (long)Math.Round(deltaTime * TimeSpan.TicksPerSecond);
            clock.AdvanceTo(new DateTimeOffset(ticks, TimeSpan.Zero));
        }

        public static IObservable<long> Interval(TimeSpan period) => Rx.Interval(period, clock);
        /// <summary>Every frame, paused or not.</summary>
        public static IObservable<long> EveryUpdate() => frames;
        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) => Rx.Where(source, predicate);
        public static IObservable<R> Select<T, R>(this IObservable<T> source, Func<T, R> selector) => Rx.Select(source, selector);
        public static IObservable<R> SelectMany<T, R>(this IObservable<T> source, Func<T, IObservable<R>> selector) => Rx.SelectMany(source, selector);
        public static IObservable<A> Scan<T, A>(this IObservable<T> source, A seed, Func<A, T, A> accumulator) => Rx.Scan(source, seed, accumulator);
        public static IObservable<T> Share<T>(this IObservable<T> source) => Rx.RefCount(Rx.Publish(source));
        public static IObservable<T> First<T>(this IObservable<T> source) => Rx.FirstAsync(source);
        public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext) => Rx.Do(source, onNext);
        public static IObservable<T> DoOnCompleted<T>(this IObservable<T> source, Action onCompleted) => Rx.Do(source, _ => { }, onCompleted);
        public static IObservable<R> CombineLatest<A, B, R>(this IObservable<A> left, IObservable<B> right, Func<A, B, R> selector) => Rx.CombineLatest(left, right, selector);
        public static IObservable<T> TakeUntil<T, U>(this IObservable<T> source, IObservable<U> other) => Rx.TakeUntil(source, other);
        public static IObservable<T> Take<T>(this IObservable<T> source, int count) => Rx.Take(source, count);
        public static IObservable<T> StartWith<T>(this IObservable<T> source, T value) => Rx.StartWith(source, value);
        public static IObservable<T> Switch<T>(this IObservable<IObservable<T>> sources) => Rx.Switch(sources);
        /// <summary>
        /// This is plain Repeat, so a source that completes without a value resubscribes endlessly,
        /// where UniRx's RepeatSafe stops then.
        /// </summary>
        public static IObservable<T> RepeatSafe<T>(this IObservable<T> source) => Rx.Repeat(source);
        public static IObservable<Unit> AsUnitObservable<T>(this IObservable<T> source) => Rx.Select(source, _ => Unit.Default);
        public static IObservable<T> DistinctUntilChanged<T>(this IObservable<T> source) => Rx.DistinctUntilChanged(source);
        public static IObservable<T> ToObservable<T>(this IEnumerable<T> source) => Rx.ToObservable(source, Scheduler.Immediate);
        public static IObservable<T> TakeUntilDisable<T>(this IObservable<T> source, Component target) => Rx.TakeUntil(source, target.disabled);
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) => System.ObservableExtensions.Subscribe(source, onNext);

        public static IDisposable SubscribeToText<T>(this IObservable<T> source, Text text) =>
            System.ObservableExtensions.Subscribe(source, x => text.text = x.ToString());

        public static IObservable<Unit> OnClickAsObservable(this Button button) => Rx.Create<Unit>(o =>
        {
            UnityEngine.Events.UnityAction call = () => o.OnNext(Unit.Default);
            button.onClick.AddListener(call);
            return () => button.onClick.RemoveListener(call);
        });
    }

    public static class DisposableExtensions
    {
        /// <summary>Disposes when the component is destroyed.</summary>
        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
        {
            if (component.destroyed) disposable.Dispose();
            else component.trash.Add(disposable);
            return disposable;
        }
    }
}

namespace UniRx.Triggers
{
    public class ObservablePointerDownTrigger : MonoBehaviour, IPointerDownHandler
    {
        /// <summary>
        /// This subject never completes when the object is destroyed, unlike UniRx's triggers,
        /// which send OnCompleted on destroy.
        /// </summary>
        internal readonly Subject<PointerEventData> down = new Subject<PointerEventData>();
        public void OnPointerDown(PointerEventData eventData) => down.OnNext(eventData);
    }

    public static class ObservableTriggerExtensions
    {
        public static IObservable<PointerEventData> OnPointerDownAsObservable(this UIBehaviour component) =>
            (component.GetComponent<ObservablePointerDownTrigger>() ?? component.gameObject.AddComponent<ObservablePointerDownTrigger>()).down;
    }
}
