// Stand-in for the UniRx plug-in (UniRx, UniRx.Triggers) on System.IObservable<T>: Subject, ReactiveProperty, the
// operators src uses, and the frame/time sources driven by the Unity stand-in's frames and scaled game time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
	[Serializable]
	public struct Unit : IEquatable<Unit>
	{
		public static readonly Unit Default = new Unit();
		public bool Equals(Unit _other) { return true; }
		public override string ToString() { return "()"; }
	}

	public class Subject<T> : IObserver<T>, IObservable<T>, IDisposable
	{
		List<IObserver<T>> observers = new List<IObserver<T>>();
		bool stopped, disposed;
		Exception error;

		public void OnNext(T _value)
		{
			Check();
			if (stopped) return;
			foreach (var o in observers.ToArray()) o.OnNext(_value);
		}

		public void OnError(Exception _error)
		{
			Check();
			if (stopped) return;
			stopped = true;
			error = _error;
			foreach (var o in observers.ToArray()) o.OnError(_error);
			observers.Clear();
		}

		public void OnCompleted()
		{
			Check();
			if (stopped) return;
			stopped = true;
			foreach (var o in observers.ToArray()) o.OnCompleted();
			observers.Clear();
		}

		public IDisposable Subscribe(IObserver<T> _observer)
		{
			Check();
			if (stopped)
			{
				if (error != null) _observer.OnError(error);
				else _observer.OnCompleted();
				return Disposable.Empty;
			}
			observers.Add(_observer);
			return Disposable.Create(() => observers.Remove(_observer));
		}

		public void Dispose() { disposed = true; observers.Clear(); }
		void Check() { if (disposed) throw new ObjectDisposedException(GetType().Name); }
	}

	[Serializable]
	public class ReactiveProperty<T> : IObservable<T>, IDisposable
	{
		[SerializeField] T value;
		[NonSerialized] Subject<T> publisher;
		[NonSerialized] bool disposed;

		public ReactiveProperty() : this(default(T)) { }
		public ReactiveProperty(T _initialValue) { value = _initialValue; }

		public T Value
		{
			get { return value; }
			set
			{
				if (EqualityComparer<T>.Default.Equals(this.value, value)) return;
				this.value = value;
				if (publisher != null && !disposed) publisher.OnNext(value);
			}
		}

		public IDisposable Subscribe(IObserver<T> _observer)
		{
			if (disposed) { _observer.OnCompleted(); return Disposable.Empty; }
			if (publisher == null) publisher = new Subject<T>();
			_observer.OnNext(value);
			return publisher.Subscribe(_observer);
		}

		public void Dispose()
		{
			if (disposed) return;
			disposed = true;
			if (publisher != null) { publisher.OnCompleted(); publisher.Dispose(); publisher = null; }
		}

		public override string ToString() { return value == null ? "(null)" : value.ToString(); }
	}

	[Serializable]
	public class IntReactiveProperty : ReactiveProperty<int>
	{
		public IntReactiveProperty() { }
		public IntReactiveProperty(int _initialValue) : base(_initialValue) { }
	}

	[Serializable]
	public class LongReactiveProperty : ReactiveProperty<long>
	{
		public LongReactiveProperty() { }
		public LongReactiveProperty(long _initialValue) : base(_initialValue) { }
	}

	static class Disposable
	{
		internal static readonly IDisposable Empty = new Anonymous(null);
		internal static IDisposable Create(Action _dispose) { return new Anonymous(_dispose); }

		sealed class Anonymous : IDisposable
		{
			Action dispose;
			public Anonymous(Action _dispose) { dispose = _dispose; }
			public void Dispose() { var d = dispose; dispose = null; if (d != null) d(); }
		}
	}

	// Disposes what it is given once, also when that comes after Dispose (a source that completes while subscribing).
	sealed class LateDisposable : IDisposable
	{
		IDisposable inner;
		bool disposed;
		public void Set(IDisposable _d) { if (disposed) _d.Dispose(); else inner = _d; }
		public void Dispose() { disposed = true; if (inner != null) { inner.Dispose(); inner = null; } }
	}

	sealed class AnonymousObservable<T> : IObservable<T>
	{
		readonly Func<IObserver<T>, IDisposable> subscribe;
		public AnonymousObservable(Func<IObserver<T>, IDisposable> _subscribe) { subscribe = _subscribe; }
		public IDisposable Subscribe(IObserver<T> _observer) { return subscribe(_observer); }
	}

	// _guard: the end observer of Subscribe(...): a callback that throws is logged (Host.Errors) as Unity logs it.
	sealed class AnonymousObserver<T> : IObserver<T>
	{
		readonly Action<T> onNext;
		readonly Action<Exception> onError;
		readonly Action onCompleted;
		readonly bool guard;

		public AnonymousObserver(Action<T> _onNext, Action<Exception> _onError, Action _onCompleted, bool _guard)
		{
			onNext = _onNext; onError = _onError; onCompleted = _onCompleted; guard = _guard;
		}

		public void OnNext(T _value) { if (guard) Host.Guard(() => onNext(_value)); else onNext(_value); }
		/// <summary>
		/// With no onError handler, this stub logs the error, whereas UniRx's Subscribe without
		/// onError rethrows it.
		/// </summary>
		public void OnError(Exception _error) { if (onError != null) onError(_error); else Host.LogException(_error); }
		public void OnCompleted() { if (onCompleted != null) onCompleted(); }
	}

	public static class Observable
	{
		public static IObservable<T> AsObservable<T>(this IObservable<T> _source)
		{
			return new AnonymousObservable<T>(o => _source.Subscribe(o));
		}

		public static IObservable<T> Where<T>(this IObservable<T> _source, Func<T, bool> _predicate)
		{
			return new AnonymousObservable<T>(o => _source.Subscribe(new AnonymousObserver<T>(x => { if (_predicate(x)) o.OnNext(x); }, o.OnError, o.OnCompleted, false)));
		}

		public static IObservable<T> Take<T>(this IObservable<T> _source, int _count)
		{
			return new AnonymousObservable<T>(o =>
			{
				int left = _count;
				var d = new LateDisposable();
				if (left <= 0) { o.OnCompleted(); return d; }
				d.Set(_source.Subscribe(new AnonymousObserver<T>(x =>
				{
					if (left <= 0) return;
					left--;
					o.OnNext(x);
					if (left == 0) { o.OnCompleted(); d.Dispose(); }
				}, o.OnError, o.OnCompleted, false)));
				return d;
			});
		}

		// Emits 0, 1, 2... once a frame.
		public static IObservable<long> EveryUpdate()
		{
			return new AnonymousObservable<long>(o => { long n = 0; return Host.AddTicker(() => { o.OnNext(n++); return true; }); });
		}

		// Emits 0 once _dueTime of scaled game time has passed, then completes.
		public static IObservable<long> Timer(TimeSpan _dueTime)
		{
			return new AnonymousObservable<long>(o =>
			{
				double at = Time.now + _dueTime.TotalSeconds;
				return Host.AddTicker(() =>
				{
					if (Time.now + 1e-4 < at) return true;
					o.OnNext(0L);
					o.OnCompleted();
					return false;
				});
			});
		}

		// Emits 0, 1, 2... each _period of scaled game time (at most once a frame).
		public static IObservable<long> Interval(TimeSpan _period)
		{
			return new AnonymousObservable<long>(o =>
			{
				double next = Time.now + _period.TotalSeconds;
				long n = 0;
				return Host.AddTicker(() =>
				{
					if (Time.now + 1e-4 >= next) { next += _period.TotalSeconds; o.OnNext(n++); }
					return true;
				});
			});
		}
	}

	public static class ObservableExtensions
	{
		public static IDisposable Subscribe<T>(this IObservable<T> _source, Action<T> _onNext)
		{
			return _source.Subscribe(new AnonymousObserver<T>(_onNext, null, null, true));
		}

		public static IDisposable Subscribe<T>(this IObservable<T> _source, Action<T> _onNext, Action _onCompleted)
		{
			return _source.Subscribe(new AnonymousObserver<T>(_onNext, null, _onCompleted, true));
		}
	}

	public static class DisposableExtensions
	{
		public static T AddTo<T>(this T _disposable, Component _component) where T : IDisposable
		{
			return AddTo(_disposable, _component ? _component.gameObject : null);
		}

		// Disposed when the object is destroyed (at once when it already is).
		public static T AddTo<T>(this T _disposable, GameObject _gameObject) where T : IDisposable
		{
			if (_gameObject) _gameObject.disposables.Add(_disposable);
			else _disposable.Dispose();
			return _disposable;
		}
	}
}

namespace UniRx.Triggers
{
	public static class ObservableTriggerExtensions
	{
		// Emits on each Update of the component (while it is enabled and its object active); completes when destroyed.
		public static IObservable<Unit> UpdateAsObservable(this Component _component)
		{
			// This stub keeps a Subject on the component itself, while UniRx adds an
			// ObservableUpdateTrigger component to the object.
			if (_component.updateSubject == null) _component.updateSubject = new Subject<Unit>();
			return _component.updateSubject.AsObservable();
		}
	}
}
