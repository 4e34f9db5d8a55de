using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ゲームプレイのサービス。
/// </summary>
public class GamePlayService
{
	public IObservable<BuildingObject> tapBuildingAdditionObserver { get; }

	public void LoadInitData(Action _callback)
	{
	}

	public void StartGrossDomainProduction()
	{
	}

	public void RestoreBuildings(List<BuildingObject> _buildings, Action _callback)
	{
	}

	public void UpdateAutoTap(float _deltaTime)
	{
	}

	public void CallClickShareButton()
	{
	}

	public void DecrementGoldWithNewBuilding(BuildingObject _buildingObject)
	{
	}

	public void AddBuildings(BuildingObject _buildingObject, BuildingHandler _handler)
	{
	}

	public void SubscribeTapDownUntileBuildComplete(BuildingObject _buildingObject)
	{
	}

	public void RemoveNewlyBuildingIdsByCategory(int _categoryId)
	{
	}

	public void AddReservedBuildingIdsFromBuildingList(int _buildingId)
	{
	}

	public void UseDiamond(int _cost, Action _onSuccess)
	{
	}

	public void BuyDiamond(ChargeModel _chargeModel, Action<bool> _onExit)
	{
	}
}
