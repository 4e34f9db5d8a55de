/*
 * Wraps resident data with an observable count and lock flag: each setter stores the value, then
 * pushes it through a Subject, so subscribers see every assignment, even unchanged ones. Both
 * constructors call the virtual Initialize hook last; the copying one first copies base fields
 * from the source. Dispose emits the object on the destroy stream once, then disposes and nulls
 * all three subjects.
 */
using UniRx;
using System;
using UniLinq;

[Serializable]
public class ResidentObject : ResidentModel, ILocked
{
    #region 変数などコンストラクター
    [UnityEngine.SerializeField]
    protected int _count;
    [UnityEngine.SerializeField]
    protected bool _isLocked;

    /// <summary>
    /// These initializers run before any constructor body, so ShallowCopy and Initialize can
    /// already publish.
    /// </summary>
    Subject<long> onCountChangeStream = new Subject<long>();
    Subject<bool> onIsLockedChangeStream = new Subject<bool>();
    Subject<ResidentObject> onDestroyStream = new Subject<ResidentObject>();

    public ResidentObject()
    {
        Initialize();
    }
    public ResidentObject(ResidentModel _src)
    {
        ShallowCopy(_src);

        Initialize();
    }
    #endregion

    public IObservable<long> OnCountChangeObservable()
    {
        return onCountChangeStream.AsObservable();
    }
    public int count
    {
        get
        {
            return _count;
        }
        set
        {
            _count = value;
            onCountChangeStream.OnNext(value);
        }
    }
    public IObservable<bool> OnIsLockedChangeObservable()
    {
        return onIsLockedChangeStream.AsObservable();
    }
    public bool isLocked
    {
        get
        {
            return _isLocked;
        }
        set
        {
            _isLocked = value;
            onIsLockedChangeStream.OnNext(value);
        }
    }
    public IObservable<ResidentObject> OnDestroyObservable()
    {
        return onDestroyStream.AsObservable();
    }

    /// <summary>
    /// Assigns through the properties, so copying fires count and lock notifications on this
    /// object's streams.
    /// </summary>
    public void ShallowCopy(ResidentObject _src)
    {
        base.ShallowCopy(_src);

        count = _src.count;
        isLocked = _src.isLocked;
    }

    protected virtual void Initialize()
    {

    }

    #region ILocked成約

    /// <summary>
    /// Read-only ILocked view over isLocked; Lock and Unlock go through the setter and so notify.
    /// </summary>
    public bool IsLocked
    {
        get
        {
            return isLocked;
        }
    }
    public void Unlock()
    {
        isLocked = false;
    }
    public void Lock()
    {
        isLocked = true;
    }

    #endregion

    #region IDisposable Support
    private bool disposedValue = false; // 重複する呼び出しを検出するには

    /// <summary>
    /// Destroy subscribers are notified before the streams are torn down; disposedValue makes
    /// repeat calls do nothing.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!disposedValue)
        {
            if (onDestroyStream != null)
            {
                onDestroyStream.OnNext(this);

                onDestroyStream.Dispose();
                onDestroyStream = null;
            }
            if (onCountChangeStream != null)
            {
                onCountChangeStream.Dispose();
                onCountChangeStream = null;
            }
            if (onIsLockedChangeStream != null)
            {
                onIsLockedChangeStream.Dispose();
                onIsLockedChangeStream = null;
            }

            disposedValue = true;
        }
    }

    public void Dispose()
    {
        Dispose(true);
    }
    #endregion
}
