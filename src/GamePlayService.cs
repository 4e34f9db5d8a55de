/*
 * Runs the city's rules on the shared GamePlayModel. Each Tap advances the day counter, pushes the
 * count into tapStream, collects tax at intervals, may run the composite-building check, and
 * otherwise tries to start a new building. Every building under construction subscribes to
 * tapStream and ages one day per push until it completes and brings residents. Construction costs
 * are recomputed by CountBuildings whenever buildings of a type are added or removed; removal
 * follows the end of the building handler's update stream. A timer adds production gold, and
 * diamonds move through UseDiamond and BuyDiamond.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

/// <summary>
/// ゲームプレイのサービス。
/// </summary>
public class GamePlayService
{
	// タップ(1日)ごとに建設中の建物へ通知
	private Subject<long> tapStream = new Subject<long>();
	/// <summary>
	/// Emits each building StartNewBuilding creates, after gold, lists and tap progress have been
	/// set up.
	/// </summary>
	private Subject<BuildingObject> tapBuildingAdditionStream = new Subject<BuildingObject>();
	private IDisposable grossDomainProduction;
	/// <summary>
	/// Leftover part of one auto-tap period, carried from frame to frame by UpdateAutoTap.
	/// </summary>
	private float autoTapTime;

	/// <summary>
	/// タップで建て始めた建物(カレンダーに予定を入れる)
	/// </summary>
	public IObservable<BuildingObject> tapBuildingAdditionObserver
	{
		get { return tapBuildingAdditionStream.AsObservable(); }
	}

	private GamePlayModel model
	{
		get { return GamePlayContext.Instance.model; }
	}

	private GamePlayView view
	{
		get { return GamePlayContext.Instance.view; }
	}

	/// <summary>
	/// 建物マスター(建設費は同じ種類の建物の数で上がる)
	/// </summary>
	public void LoadInitData(Action _callback)
	{
		// Rebuilt from the master list; CountBuildings sets each cost from how many of that type
		// are already in model.buildings.
		model.buildingMap.Clear();
		MST_BuildingConst.Instance.masterBuildingList.ForEach(_master =>
		{
			model.buildingMap.Add(_master.buildingId, new Building(_master));
			CountBuildings(_master.buildingId);
		});

		if (_callback != null)
		{
			_callback();
		}
	}

	/// <summary>
	/// 街を1回タップする(1日進む)
	/// </summary>
	public void Tap()
	{
		// タップ上限(新しい街はPreStageManager)
		if (model.tapCount.Value >= GameConst.MaxTapCountToPreStage)
		{
			// At the cap a tap changes nothing: no counters, no stream push, no tax.
			return;
		}

		model.tapCount.Value++;
		model.cumulativeTapCount.Value++;
		// maxTotalTapCount keeps the highest tapCount seen.
		if (model.tapCount.Value > model.maxTotalTapCount.Value)
		{
			model.maxTotalTapCount.Value = model.tapCount.Value;
		}

		// 建設中の建物が1日進む
		tapStream.OnNext(model.tapCount.Value);

		// 税収
		if (model.tapCount.Value % GameConst.TapCountPerTaxRevenu == 0)
		{
			// Tax arrives on every multiple of TapCountPerTaxRevenu; e.g. with 10, on taps 10, 20
			// and 30.
			AddGold(ResidentModelUtils.GetTotalTaxRevenue());
		}

		// 合成建物
		if (model.tapCount.Value % GameConst.TapCountToCheckCompositeBuilding == 0 && BuildingUtility.CheckCompositeToFinalBuilding())
		{
			// When a composite merge happens on a check tap, no new building is started on that
			// tap.
			return;
		}

		StartNewBuilding();
	}

	/// <summary>
	/// ゴールドが足りれば新しい建物を建て始める(予約した建物が先、建物セール中はセール価格)
	/// </summary>
	private void StartNewBuilding()
	{
		// Reservations are taken from the front, and GiftUiView inserts gift reservations at index
		// 0, so those go first.
		BuildingReserveModel _reserved = model.reservedBuildingIds.FirstOrDefault();
		// With nothing buildable the policy path gives 0, which proceeds only if buildingMap holds
		// that id.
		int _buildingId = _reserved != null ? _reserved.buildingId : GetBuildingIdByPolicy();
		Building _building;
		// When gold is short, or below when no grid is free, the reservation stays in the list and
		// is tried again on the next tap.
		if (!model.buildingMap.TryGetValue(_buildingId, out _building) || model.gold.Value < GetConstructCost(_building))
		{
			return;
		}

		GridHandler _grid = view.gridManager.GetRandomGrid(_building);
		if (_grid == null)
		{
			return;
		}

		if (_reserved != null)
		{
			model.reservedBuildingIds.Remove(_reserved);
			// Only type 1 (building-list) reservations are counted, so gift reservations of type 2
			// never show in reservedBuildingCount.
			model.reservedBuildingCount.Value = model.reservedBuildingIds.Count(_item => _item.reserveType == 1);
		}

		BuildingObject _buildingObject = new BuildingObject(_buildingId, _grid.GetUnderGridIndexNo(), _grid.GetUnderGridPosition());
		_buildingObject.ShallowCopy(_building);
		// Overwrites the copied cost with the current price, the sale price during a sale, which
		// is what DecrementGoldWithNewBuilding subtracts.
		_buildingObject.cost = GetConstructCost(_building);
		BuildingHandler _handler = view.buildingManager.InitBuildingHandler(_grid, _buildingObject);
		_handler.SetBindings(_buildingObject);

		// Gold is taken at the price fixed above before AddBuildings recounts the type and raises
		// the next building's cost.
		DecrementGoldWithNewBuilding(_buildingObject);
		AddBuildings(_buildingObject, _handler);
		SubscribeTapDownUntileBuildComplete(_buildingObject);
		tapBuildingAdditionStream.OnNext(_buildingObject);
	}

	/// <summary>
	/// 建設費(建物セール中はBuildingSaleRate%)
	/// </summary>
	public int GetConstructCost(Building _building)
	{
		// Multiplies before dividing in integers; e.g. cost 150 at rate 50 gives 7500 / 100 = 75.
		return GiftUiView.Instance.IsBuildingSaleTime() ? _building.cost * GiftEventConst.BuildingSaleRate / 100 : _building.cost;
	}

	private int GetBuildingIdByPolicy()
	{
		List<int> _buildableIds = BuildingModelUtils.GetBuildableIds();
		return _buildableIds.Count == 0 ? 0 : MST_PolicyConst.Instance.GetBuildingIdByPolicyRate(_buildableIds);
	}

	/// <summary>
	/// 完成した建物の生産を一定時間ごとにゴールドとGDPに入れる
	/// </summary>
	public void StartGrossDomainProduction()
	{
		// Disposing the earlier timer keeps repeated calls from running two productions at once.
		if (grossDomainProduction != null)
		{
			grossDomainProduction.Dispose();
		}

		grossDomainProduction = Observable.Interval(TimeSpan.FromSeconds(GameConst.IntervalTimeToCollectGold)).Subscribe(_ =>
		{
			BigInteger _gold = 0;
			// Sums intervalGold over completed buildings; e.g. two with 5 and 8 add 13 to both gdp
			// and gold. AddTo ends the timer with GamePlayContext.
			model.buildings.Where(_building => _building.state == BuildingState.BuildingComplete).ToList().ForEach(_building =>
			{
				_gold += MST_BuildingConst.Instance.GetBuildingMstDataByBuildingId(_building.buildingId).intervalGold;
			});
			model.gdp.Value += _gold;
			AddGold(_gold);
		}).AddTo(GamePlayContext.Instance);
	}

	public void AddGold(BigInteger _gold)
	{
		model.gold.Value += _gold;
		// cumulativeGoldCount grows only through this method; direct writes to model.gold
		// elsewhere leave it unchanged.
		model.cumulativeGoldCount.Value += _gold;
	}

	/// <summary>
	/// 住民(市長の住民)を増やす(ギフト、フィーバー)
	/// </summary>
	public void AddResidents(int _count)
	{
		// Only the DefaultResidentKey entry grows.
		model.resident[GameConst.DefaultResidentKey].count += _count;
		model.cumulativePopulation.Value += _count;
		UpdateMaxTotalResident();
	}

	/// <summary>
	/// 建設中の建物をすぐ完成させる(ボーナスボックス)
	/// </summary>
	public void CompleteConstructions()
	{
		model.buildings.Where(_building => _building.state != BuildingState.BuildingComplete).ToList()
			.ForEach(_building => _building.age = _building.time - 1);
		tapStream.OnNext(model.tapCount.Value);
	}

	/// <summary>
	/// セーブした建物を元のグリッドに戻す(GamePlayViewがLoadDataの間)
	/// </summary>
	public void RestoreBuildings(List<BuildingObject> _buildings, Action _callback)
	{
		// Restored buildings are not added to model.buildings here; this only wires removal on
		// destroy and tap progress, which SubscribeTapDownUntileBuildComplete skips for completed
		// ones.
		_buildings.ToList().ForEach(_buildingObject =>
		{
			GridHandler _grid = GridUtility.GetGridByIndexNo(_buildingObject.gridIndexNo);
			BuildingHandler _handler = view.buildingManager.InitBuildingHandler(_grid, _buildingObject);
			_handler.SetBindings(_buildingObject);
			RemoveWithHandler(_buildingObject, _handler);
			SubscribeTapDownUntileBuildComplete(_buildingObject);
		});

		if (_callback != null)
		{
			_callback();
		}
	}

	/// <summary>
	/// オートタップ: 残り時間の間、毎秒AutoTapPerSecond回タップ
	/// </summary>
	public void UpdateAutoTap(float _deltaTime)
	{
		// Clamped to the time left; e.g. a 0.5 s frame with 0.2 s remaining uses only 0.2 s.
		float _time = Mathf.Min(_deltaTime, model.autoTapRemainDuration.Value);
		model.autoTapRemainDuration.Value -= _time;
		// 1e-4: フレーム時間の丸め誤差で1回減らないように
		for (autoTapTime += _time; autoTapTime >= 1f / GameConst.AutoTapPerSecond - 1e-4f; autoTapTime -= 1f / GameConst.AutoTapPerSecond)
		{
			// E.g. AutoTapPerSecond 5 gives a 0.2 s period: a 0.45 s frame from zero taps twice
			// and keeps 0.05 s.
			Tap();
		}
	}

	public void CallClickShareButton()
	{
		NativeShare.Share(LabelUtils.GetLocalTextSet("Share_Message", ResidentModelUtils.GetTotalResidentCount().ToString("#,0")).text);
	}

	public void DecrementGoldWithNewBuilding(BuildingObject _buildingObject)
	{
		model.gold.Value -= _buildingObject.cost;
	}

	public void AddBuildings(BuildingObject _buildingObject, BuildingHandler _handler)
	{
		model.buildings.Add(_buildingObject);
		CountBuildings(_buildingObject.buildingId);
		RemoveWithHandler(_buildingObject, _handler);
	}

	// 建物(合成などで)が消えたら一覧から外す
	private void RemoveWithHandler(BuildingObject _buildingObject, BuildingHandler _handler)
	{
		// The empty OnNext ignores frames; the completion callback runs when the handler's update
		// stream ends, taking the building off the list, recounting its cost and disposing it.
		_handler.UpdateAsObservable().Subscribe(_ => { }, () =>
		{
			model.buildings.Remove(_buildingObject);
			CountBuildings(_buildingObject.buildingId);
			_buildingObject.Dispose();
		});
	}

	// 同じ種類の建物の数と、次の建設費
	private void CountBuildings(int _buildingId)
	{
		// The next cost is base × ConstructBuildingFactor^count rounded up; e.g. base 100, factor
		// 1.5, two built gives 225.
		int _count = model.buildings.Count(_building => _building.buildingId == _buildingId);
		model.buildingCounterDictionary[_buildingId] = _count;
		Building _building;
		if (model.buildingMap.TryGetValue(_buildingId, out _building))
		{
			int _cost = MST_BuildingConst.Instance.GetBuildingMstDataByBuildingId(_buildingId).cost;
			_building.cost = (int)Math.Ceiling(_cost * Math.Pow(GameConst.ConstructBuildingFactor, _count));
		}
	}

	/// <summary>
	/// 建設中の建物はタップごとに1日進み、時間になったら完成する
	/// </summary>
	public void SubscribeTapDownUntileBuildComplete(BuildingObject _buildingObject)
	{
		if (_buildingObject.state == BuildingState.BuildingComplete)
		{
			return;
		}

		// Declared first so the handler can dispose its own subscription once the building
		// completes.
		IDisposable _subscription = null;
		_subscription = tapStream.Subscribe(_ =>
		{
			_buildingObject.age += 1;
			if (_buildingObject.age >= _buildingObject.time)
			{
				_subscription.Dispose();
				_buildingObject.state = BuildingState.BuildingComplete;
				model.cumulativeBuildingConstructCount.Value++;
				JoinResidents(_buildingObject);
			}
		});
		// Destroying the building also ends its tap subscription, so removed buildings stop aging.
		_buildingObject.OnDestroyObservable().Subscribe(_ => _subscription.Dispose());
	}

	// 完成した建物に住民が入る。初めて来た住民は建物を解放する
	private void JoinResidents(BuildingObject _buildingObject)
	{
		// Each join entry adds the building's residentCount to that resident type, so a building
		// with two entries adds to both and counts twice in cumulativePopulation.
		MST_ResidentConst.Instance.GetResidentJoinListByBuildingId(_buildingObject.buildingId).ForEach(_join =>
		{
			ResidentObject _resident = model.resident[_join.residentId];
			_resident.count += _buildingObject.residentCount;
			model.cumulativePopulation.Value += _buildingObject.residentCount;

			List<int> _unlockIds;
			// Unlocking happens on a type's first arrival; ids that already have a newly-unlocked
			// entry are skipped, so a flag already cleared is not set again.
			if (_resident.isLocked)
			{
				_resident.Unlock();
				if (model.residentUnlockBuildingDictionary.TryGetValue(_resident.residentId, out _unlockIds))
				{
					_unlockIds.Where(_id => model.GetNewlyUnlockedBuildingIdsKeyValue(_id) == null).ToList()
						.ForEach(_id => model.AddNewlyUnlockedBuildingIds(_id, true));
				}
			}
		});

		UpdateMaxTotalResident();
	}

	// これまでで最大の人口
	private void UpdateMaxTotalResident()
	{
		long _total = ResidentModelUtils.GetTotalResidentCount();
		if (_total > model.maxTotalResident.Value)
		{
			model.maxTotalResident.Value = _total;
		}
	}

	/// <summary>
	/// 建物一覧のカテゴリーを見たら、そのカテゴリーの新着を消す
	/// </summary>
	public void RemoveNewlyBuildingIdsByCategory(int _categoryId)
	{
		// Flags are set to false rather than removed, so the entries remain and JoinResidents will
		// not mark those ids new again.
		model.GetNewlyUnlockedBuildingIdsKeys().ForEach(_id =>
		{
			Building _building;
			if (model.buildingMap.TryGetValue(_id, out _building) && _building.categoryId == _categoryId)
			{
				model.SetNewlyUnlockedBuildingIdsValue(_id, false);
			}
		});
	}

	/// <summary>
	/// 建物一覧から予約(ダイヤを払う。BuildingReserveMaxCount件の上限は一覧の項目が確かめる)
	/// </summary>
	public void AddReservedBuildingIdsFromBuildingList(int _buildingId)
	{
		// Appended at the end with type 1, so gift reservations inserted at the front are built
		// before these.
		model.diamond.Value -= model.buildingMap[_buildingId].reserveDiamondCost;
		model.reservedBuildingIds.Add(new BuildingReserveModel(_buildingId, 1));
		model.reservedBuildingCount.Value = model.reservedBuildingIds.Count(_item => _item.reserveType == 1);
	}

	public void UseDiamond(int _cost, Action _onSuccess)
	{
		// With too few diamonds it returns without spending and without calling _onSuccess.
		if (model.diamond.Value < _cost)
		{
			return;
		}
		model.diamond.Value -= _cost;
		if (_onSuccess != null)
		{
			_onSuccess();
		}
	}

	/// <summary>
	/// ストアで購入する。支払われたらcost個のダイヤを加える。結果は_onExitへ
	/// </summary>
	public void BuyDiamond(ChargeModel _chargeModel, Action<bool> _onExit)
	{
		// Diamonds are credited only when the purchase reports paid; _onExit receives the result
		// either way.
		GamePlayContext.Instance.GetComponent<CompleteProject.Purchaser>().BuyProductID(_chargeModel.productId, _isPaid =>
		{
			if (_isPaid)
			{
				model.diamond.Value += _chargeModel.cost;
			}
			if (_onExit != null)
			{
				_onExit(_isPaid);
			}
		});
	}
}
