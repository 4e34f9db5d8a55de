/*
 * Holds one building's data. The constructor sets its id and placement, ShallowCopy copies the
 * economy levels from a master BuildingModel, and runtime age and state are mirrored into UniRx
 * reactive properties so that subscribers see each change. Fields marked NonSerialized are
 * runtime-only and are skipped by serializers that honor the attribute.
 */
using System;
using UniRx;
using UnityEngine;

namespace GarleroGameDev.Models
{
    public class BuildingObject
    {
        public int buildingId;
        public int buildingTypeId;
        public int time;
        public int goldLevel;
        public int foodLevel;
        public int toolLevel;
        public int rareToolLevel;
        public int artistPoints;
        public int informationPoints;
        public int cameraZoomFlag;
        public Vector3 position;

        [NonSerialized]
        public Vector2 gridIndexNo;
        [NonSerialized]
        public BuildingState state;
        [NonSerialized]
        public double age;
        /// <summary>
        /// Defaults to 1 and is added to the used-mass total when the building is placed.
        /// </summary>
        [NonSerialized]
        public int mass = 1;
        [NonSerialized]
        public float baseEarnGoldTime;

        public BuildingObject(int _buildingId, Vector2 _gridIndexNo, Vector3 _position)
        {
            buildingId = _buildingId;
            gridIndexNo = _gridIndexNo;
            position = _position;

            // The base earn time is read once, at construction.
            baseEarnGoldTime = SingletonScriptableObject<MST_GameEconomy>.Instance.BUILDING_EARN_GOLD_BASE_TIME;
        }

        /// <summary>
        /// Copies only the listed values; buildingId, buildingTypeId, position and mass are left
        /// unchanged.
        /// </summary>
        public void ShallowCopy(BuildingModel _buildingModel)
        {
            time = _buildingModel.time;
            goldLevel = _buildingModel.goldLevel;
            foodLevel = _buildingModel.foodLevel;
            toolLevel = _buildingModel.toolLevel;
            rareToolLevel = _buildingModel.rareToolLevel;
            artistPoints = _buildingModel.artistPoints;
            informationPoints = _buildingModel.informationPoints;
            cameraZoomFlag = _buildingModel.cameraZoomFlag;
        }

        /// <summary>
        /// A UniRx ReactiveProperty pushes its current value to new subscribers and skips setting a
        /// value equal to the current one.
        /// </summary>
        public ReactiveProperty<double> ageProperty = new ReactiveProperty<double>();
        public ReactiveProperty<BuildingState> stateProperty = new ReactiveProperty<BuildingState>();

        public IObservable<double> OnAgeChangeObservable()
        {
            return ageProperty;
        }

        public IObservable<BuildingState> OnStateChangeObservable()
        {
            return stateProperty;
        }

        public IObservable<BuildingObject> OnDestroyObservable()
        {
            return GamePlayContext.Instance.model.OnDestroyBuildingObservable(this);
        }

        public void Tick(double _age)
        {
            // The plain field and the property are written together, so reading age directly
            // matches what subscribers received.
            ageProperty.Value = age = _age;
        }

        public void SetState(BuildingState _state)
        {
            state = _state;
            stateProperty.Value = _state;
        }
    }
}
