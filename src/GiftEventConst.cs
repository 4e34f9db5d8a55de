/// <summary>
/// Holds tuning numbers for gift events: the tap interval and apply rate, flyer timing, and for
/// each event kind a selection value named EventRate_ together with its own amounts or rates.
/// </summary>
public class GiftEventConst {

	public const int IntervalGiftEventTapCount	= 50;
	public const int ApplyGiftEventRate	= 95;
	public const float IntervalFlyerShowTime	= 10f;
	public const float FlyerWaitTime	= 0.1f;
	
	public const long RewardGoldRate = 200;
	public const int EventRate_RewardGold = 3;

	public const long BuildingSaleTime = 20;
	public const int BuildingSaleRate = 50;
	public const int EventRate_BuildingSaleTime = 10;

	public const int AddPopulationAddition = 50;
	public const int AddPopulationRate = 5;
	public const int EventRate_AddPopulation = 8;

	public const int BuildingCostRate = 10;
	public const int EventRate_SpecialBuilding = 0;

	public const long ExtraGoldAddition = 100;
	public const long ExtraGoldRate = 20;
	public const int EventRate_ExtraGold = 8;

	public const int EventRate_ExtraDiamond = 5;
	public const int ExtraDiamondAmount = 10;

	public const int EventRate_RewardDiamond = 3;
	public const int RewardDiamondAmount = 50;

	/// <summary>
	/// EventRate_ChoiceBuildingRate, at 61, is by far the largest EventRate_ value; the others
	/// range from 0 to 10.
	/// </summary>
	public const int EventRate_ChoiceBuildingRate = 61;

}
