/*
 * Plays the city by tapping and checks the model, the grid and the HUD. It covers construction,
 * tax, merging into a composite, gold over time, save and restore across a quit, cost growth,
 * placing big buildings, reservations, the tap cap, and building without gold. PlaceCompleted puts
 * a finished building straight onto a cell through the view's building manager and the service.
 * This lets merges and gold be tested without waiting for construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using UniRx;
using UnityEngine;
using Xunit;
using Vector2 = UnityEngine.Vector2;

/// <summary>
/// Tapping the city (construction, residents, tax), composites, save and restore.
/// </summary>
public class GamePlayTests : GameTest
{
	private static GamePlayView View
	{
		get { return GamePlayContext.Instance.view; }
	}

	private static BuildingModel Master(int _buildingId)
	{
		return MST_BuildingConst.Instance.GetBuildingMstDataByBuildingId(_buildingId);
	}

	[Fact]
	public void TapsBuildTheCityResidentsMoveInAndTaxIsPaid()
	{
		EnterCity();
		List<long> incomeAt = new List<long>();
		// Records the tap count at each change of cumulative gold, so the list shows on which taps
		// income came in.
		Model.cumulativeGoldCount.Subscribe(_ => incomeAt.Add(Model.tapCount.Value));

		TapTo(300);

		Assert.Equal("300", TextAt("GamePlay/GameCanvas/Status/Tap/Text"));
		// 270 taps is the tax interval, so tax must land exactly on tap 270.
		Assert.Contains(270L, incomeAt);
		Assert.True(Model.buildings.Count >= 3);
		Assert.Contains(Model.buildings, _building => _building.state == BuildingState.BuildingComplete);
		// The number of distinct cells equals the building count only when no two buildings share
		// a cell.
		Assert.Equal(Model.buildings.Count, Model.buildings.Select(_building => _building.gridIndexNo).Distinct().Count());
		Assert.All(Model.buildings, _building =>
		{
			GridHandler grid = GridUtility.GetGridByIndexNo(_building.gridIndexNo);
			Assert.True(grid.IsUsed());
			Assert.False(grid.IsRoad());
		});
		Assert.True(ResidentModelUtils.GetTotalResidentCount() > 0);
		// The population text uses thousands separators.
		Assert.Equal(ResidentModelUtils.GetTotalResidentCount().ToString("#,0"), TextAt("GamePlay/GameCanvas/Status/Population/Text"));
		Assert.Empty(Host.Errors);
	}

	/// <summary>Places a completed building on the cell, as BuildingManager.CompositeBuilding places one.</summary>
	private static void PlaceCompleted(int _buildingId, Vector2 _index)
	{
		GridHandler grid = GridUtility.GetGridByIndexNo(_index);
		// The cell must fit the master's footprint, or the test fails here before anything is
		// placed.
		Assert.True(View.gridManager.IsValidityGrid(grid, Master(_buildingId)));
		BuildingObject building = new BuildingObject(_buildingId, _index, grid.GetGridPosition());
		// Master data is copied into the new object before its handler binds to it.
		building.ShallowCopy(Master(_buildingId));
		BuildingHandler handler = View.buildingManager.InitBuildingHandler(grid, building);
		handler.SetBindings(building);
		GamePlayContext.Instance.service.AddBuildings(building, handler);
		// The state is set after registration, so the building counts as complete from here on.
		building.state = BuildingState.BuildingComplete;
	}

	[Fact]
	public void CompletedBuildingsMergeIntoTheComposite()
	{
		EnterCity();
		// With no gold, tapping builds nothing, so only the two placed buildings exist when the
		// merge check runs.
		Model.gold.Value = 0;
		PlaceCompleted(1002, new Vector2(45, 44));
		PlaceCompleted(2001, new Vector2(45, 45));

		TapTo(GameConst.TapCountToCheckCompositeBuilding);
		// Gives the merge time to finish before the model and the map are read.
		Host.Wait(1.5f);

		// 1002 at (45,44) and 2001 at (45,45) become one 2003, which keeps (45,45) and frees
		// (45,44).
		BuildingObject arcade = Assert.Single(Model.buildings);
		Assert.Equal(2003, arcade.buildingId);
		Assert.Equal(new Vector2(45, 45), arcade.gridIndexNo);
		Assert.Equal(2003, View.buildingManager.GetBuildingListDic()[new Vector2(45, 45)].GetBuildingParams().buildingModel.buildingId);
		Assert.False(GridUtility.GetGridByIndexNo(new Vector2(45, 44)).IsUsed());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void CompletedBuildingsProduceGoldOverTime()
	{
		EnterCity();
		Model.gold.Value = 0;
		PlaceCompleted(1001, new Vector2(45, 45));

		// After one interval the single house has produced exactly its intervalGold, which both
		// GDP and the balance show.
		Host.Wait(GameConst.IntervalTimeToCollectGold);
		Assert.Equal(new BigInteger(Master(1001).intervalGold), Model.gdp.Value);
		Assert.Equal(Model.gdp.Value, Model.gold.Value);
	}

	[Fact]
	public void SaveAndRestoreTheCity()
	{
		EnterCity();
		// until one building is complete and another still going up
		Func<BuildingState, bool> any = _state => Model.buildings.Any(_b => _b.state == _state);
		// Stops at 100 taps at most, and the assert below fails if the city never holds both a
		// finished building and one going up.
		while (Model.tapCount.Value < 100 && !(any(BuildingState.Building) && any(BuildingState.BuildingComplete)))
		{
			TapCounted();
		}
		Assert.True(any(BuildingState.Building) && any(BuildingState.BuildingComplete));
		// Diamonds pay for reserving 2002, so a reservation is part of the saved state.
		Model.diamond.Value = 100;
		GamePlayContext.Instance.service.AddReservedBuildingIdsFromBuildingList(2002);
		// The snapshot is compared after quitting and re-entering, so anything the save drops or
		// alters shows up as a difference.
		string city = City();

		Quit();
		EnterCity();

		Assert.Equal(city, City());
		// each building keeps its master data through the building list, the copy and the save
		Assert.All(Model.buildings, _b => Assert.Equal(Master(_b.buildingId).intervalGold, _b.intervalGold));
		Assert.Empty(Host.Errors);
	}

	// gold, diamonds, taps, each building with its cell, state and age (model and on the map), residents, reserves
	private static string City()
	{
		// Each building's entry joins the model's state and age with the map handler's state and
		// the cell's used flag, so the model and the map must agree after the restore.
		return string.Join(";", new object[] { Model.gold.Value, Model.diamond.Value, Model.tapCount.Value }
			.Concat(Model.buildings.Select(_b => _b.buildingId + "@" + _b.gridIndexNo + _b.state + _b.age
				+ View.buildingManager.GetBuildingListDic()[_b.gridIndexNo].GetBuildingParams().buildingState
				+ GridUtility.GetGridByIndexNo(_b.gridIndexNo).IsUsed()))
			.Concat(Model.resident.Values.Select(_r => _r.residentId + ":" + _r.count + _r.isLocked))
			.Concat(Model.reservedBuildingIds.Select(_r => "reserved " + _r.buildingId)));
	}

	[Fact]
	public void ConstructionCompletesAtItsTime()
	{
		EnterCity();
		TapCounted();
		BuildingObject first = Model.buildings[0];

		// 1 + time - 1 is time: the first building started on tap 1, so with a time of 10 it is
		// still building at tap 10 and completes on tap 11.
		TapTo(1 + first.time - 1);
		Assert.Equal(BuildingState.Building, first.state);
		Assert.Equal(0, ResidentModelUtils.GetTotalResidentCount());
		TapCounted();
		Assert.Equal(BuildingState.BuildingComplete, first.state);
		// Residents move in on completion, at least the building's residentCount.
		Assert.True(ResidentModelUtils.GetTotalResidentCount() >= first.residentCount);
	}

	[Fact]
	public void TaxIsPaidEvery270Taps()
	{
		EnterCity();
		Model.gold.Value = 0;
		Model.resident[102].count = 5;
		// The next tap reaches the tax interval, and five of resident 102 at 20 each pay 100 gold;
		// the tap after that pays nothing.
		Model.tapCount.Value = GameConst.TapCountPerTaxRevenu - 1;

		TapCounted();
		Assert.Equal(new BigInteger(5 * 20), Model.gold.Value);
		TapCounted();
		Assert.Equal(new BigInteger(5 * 20), Model.gold.Value);
	}

	[Fact]
	public void CostGrowsPerBuildingOfTheKind()
	{
		EnterCity();
		// One tap builds the first building from the starting 1,500 gold.
		TapCounted();
		int id = Model.buildings[0].buildingId;

		Assert.Equal(1500 - Master(id).cost, Model.gold.Value);
		// Building one of a kind raises that kind's cost to the master cost times the factor,
		// rounded up; with a factor of 1.15, a cost of 101 becomes 117.
		Assert.Equal((int)Math.Ceiling(Master(id).cost * GameConst.ConstructBuildingFactor), Model.buildingMap[id].cost);
	}

	[Fact]
	public void BigBuildingsLeaveTheCellsWhereTheyDoNotFitToOthers()
	{
		EnterCity();
		// Sums the cells over ring groups 1 to 50.
		Func<int> ringCells = () => Enumerable.Range(1, 50).Sum(_ring => View.gridManager.GetGridListAtCircleByGroupId(_ring).Count);
		int cells = ringCells();
		for (int i = 0; i < 30; i++)
		{
			// Thirty draws for the large 2002 must not remove cells from the rings, so cells too
			// small for it stay open to other buildings.
			Assert.NotNull(View.gridManager.GetRandomGrid(Master(2002)));
		}
		Assert.Equal(cells, ringCells());
	}

	[Fact]
	public void ReservedBuildingIsBuiltFirst()
	{
		EnterCity();
		Model.gold.Value = 10000;
		Model.diamond.Value = 100;
		GamePlayContext.Instance.service.AddReservedBuildingIdsFromBuildingList(2002);
		// Reserving charges the master's diamond cost at once.
		Assert.Equal(100 - Master(2002).reserveDiamondCost, Model.diamond.Value);

		TapCounted();
		// The reserved building takes the place of the normal pick on the next tap.
		Assert.Equal(2002, Assert.Single(Model.buildings).buildingId);
		Assert.Empty(Model.reservedBuildingIds);
	}

	[Fact]
	public void TapsStopAtTheLimit()
	{
		EnterCity();
		Model.tapCount.Value = GameConst.MaxTapCountToPreStage - 1;
		TapCounted();
		// An extra tap at the cap is not counted.
		Host.Tap();
		Assert.Equal(GameConst.MaxTapCountToPreStage, Model.tapCount.Value);
	}

	[Fact]
	public void NoBuildingWithoutGold()
	{
		EnterCity();
		// One gold short of a house, twenty taps build nothing and leave the gold unchanged.
		Model.gold.Value = Master(1001).cost - 1;
		TapTo(20);
		Assert.Empty(Model.buildings);
		Assert.Equal(Master(1001).cost - 1, Model.gold.Value);
	}
}
