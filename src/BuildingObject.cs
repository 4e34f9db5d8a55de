/*
 * Building copies a building's master fields from another Building or a BuildingModel, or starts
 * from an id alone. BuildingObject adds what a placed building carries: grid index, position,
 * state and age. Setting age or state writes the backing field and then pushes the new value to
 * that property's stream. Disposal first emits the object itself on the destroy stream, then
 * disposes and nulls all three streams. JsonUtility writes only the public and SerializeField
 * fields, so the streams are never saved.
 */
using UnityEngine;
using System;
using UniRx;

[Serializable]
public class Building : BuildingModel
{
    /// <summary>
    /// Copies every master field one by one, so a field added to BuildingModel has to be added here
    /// and in the BuildingModel constructor below, or copies will leave it at its default.
    /// </summary>
    public Building(Building _src)
    {
        buildingId = _src.buildingId;
        categoryId = _src.categoryId;
        time = _src.time;
        mass = _src.mass;
        cost = _src.cost;
        intervalGold = _src.intervalGold;
        residentCount = _src.residentCount;
        name = _src.name;
        cameraZoomFlag = _src.cameraZoomFlag;
        reserveDiamondCost = _src.reserveDiamondCost;
        goldLevel = _src.goldLevel;
        foodLevel = _src.foodLevel;
        toolLevel = _src.toolLevel;
        rareToolLevel = _src.rareToolLevel;
        artistPoints = _src.artistPoints;
        informationPoints = _src.informationPoints;
	}

	/// <summary>
	/// Sets only the id; every other master field keeps its default value until something fills it
	/// in.
	/// </summary>
	public Building(int _buildingId)
	{
		buildingId = _buildingId;
	}

	public Building(BuildingModel _buildingModel)
	{
		buildingId = _buildingModel.buildingId;
		categoryId = _buildingModel.categoryId;
		mass = _buildingModel.mass;
		time = _buildingModel.time;
		cost = _buildingModel.cost;
		intervalGold = _buildingModel.intervalGold;
		residentCount = _buildingModel.residentCount;
        name = _buildingModel.name;
        cameraZoomFlag = _buildingModel.cameraZoomFlag;
        reserveDiamondCost = _buildingModel.reserveDiamondCost;
        goldLevel = _buildingModel.goldLevel;
        foodLevel = _buildingModel.foodLevel;
        toolLevel = _buildingModel.toolLevel;
        rareToolLevel = _buildingModel.rareToolLevel;
        artistPoints = _buildingModel.artistPoints;
        informationPoints = _buildingModel.informationPoints;
	}
}
[Serializable]
public class BuildingObject : Building, IDisposable, IGridObject
{
    /// <summary>
    /// Cell index of the building on the grid; position below holds its placed position.
    /// </summary>
    [SerializeField]
    public Vector2 gridIndexNo;
    
    [SerializeField]
    protected Vector2 position;
    
    /// <summary>
    /// Starts as BuildingState.Building, and Initialize sets the same value again through the
    /// setter.
    /// </summary>
    [SerializeField]
    protected BuildingState _state = BuildingState.Building;

    [SerializeField]
    protected double _age;

    /// <summary>
    /// Not serialized, so each instance gets new streams from these initializers; C# runs them
    /// before any constructor body.
    /// </summary>
    private Subject<double> onAgeChangeStream = new Subject<double>();
    private Subject<BuildingState> onStateChangeStream = new Subject<BuildingState>();
    private Subject<BuildingObject> onDestroyStream = new Subject<BuildingObject>();

    /// <summary>
    /// Copies the placement fields after the base constructor has copied the master data. State and
    /// age go through their setters, so both streams fire once, normally before anyone has
    /// subscribed.
    /// </summary>
    public BuildingObject(BuildingObject _src) : base(_src)
    {
        gridIndexNo = _src.gridIndexNo;
        position = _src.position;
        state = _src.state;
        age = _src.age;
    }

    /// <summary>
    /// Used for a fresh placement: only the id is set on the master side, and Initialize resets
    /// state and age.
    /// </summary>
    public BuildingObject(int _bulidingId, Vector2 _gridIndexNo, Vector2 _position) : base (_bulidingId)
    {
        gridIndexNo = _gridIndexNo;
        position = _position;
        Initialize();
	}

    /// <summary>
    /// The grid sees only mass and age, through explicit interface members.
    /// </summary>
    int IGridObject.Mass
    {
        get { return mass; }
    }

    double IGridObject.Age
    {
        get { return _age; }
    }

    public IObservable<double> OnAgeChangeObservable()
    {
        return onAgeChangeStream.AsObservable();
    }

    /// <summary>
    /// The setter emits on every assignment, even when the value has not changed; once disposed the
    /// stream is null, so the setter must not be called.
    /// </summary>
    public double age
    {
        get { return _age; }
        set
        {
            _age = value;
            onAgeChangeStream.OnNext(value);
        }
    }

    public IObservable<BuildingState> OnStateChangeObservable()
    {
        return onStateChangeStream.AsObservable();
    }

    public BuildingState state
    {
        get { return _state; }
        set
        {
            _state = value;
            onStateChangeStream.OnNext(value);
        }
    }

    public IObservable<BuildingObject> OnDestroyObservable()
    {
        return onDestroyStream.AsObservable();
    }

    /// <summary>
    /// Called from the constructor, so an override runs before the body of the deriving class's
    /// constructor.
    /// </summary>
    protected virtual void Initialize()
    {
        state = BuildingState.Building;
        age = 0;
    }

    public Vector2 Position
    {
        get
        {
            return position;
        }
    }

    private bool disposedValue = false;

    /// <summary>
    /// disposedValue makes repeat calls do nothing; the disposing flag is not read.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {

        if (!disposedValue)
        {
            if (onDestroyStream != null)
            {
                // Emitted before Dispose, so destroy subscribers still get this object before the
                // stream closes.
                onDestroyStream.OnNext(this);
                onDestroyStream.Dispose();
                onDestroyStream = null;
            }
            if (onStateChangeStream != null)
            {
                onStateChangeStream.Dispose();
                onStateChangeStream = null;
            }
            if (onAgeChangeStream != null)
            {
                onAgeChangeStream.Dispose();
                onAgeChangeStream = null;
            }
            disposedValue = true;
        }
    }

    /// <summary>
    /// Passes true; no finalizer is declared here.
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
    }
}
