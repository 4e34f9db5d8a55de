/*
 * Collects tuning numbers shared across the game, mostly as compile-time constants: target frame
 * rates per platform, Unity layer indices, screen touch settings, costs and multipliers for
 * buildings, gold and diamonds, prestige thresholds and bonuses, and grass and grid sizes. A few
 * entries are static fields instead: the two count-change delays, the four font colors built
 * through ComponentUtils.UintToRGB, and MaxTapCountNotice, so these can be reassigned while the
 * game runs.
 */
using UnityEngine;

public class GameConst {

	/// <summary>
	/// Android and iOS aim for 40 frames per second during battle, the web player and other
	/// platforms for 45.
	/// </summary>
	public const int BattleTargetFrameRate_Android	= 40;
	public const int BattleTargetFrameRate_iOS		= 40;
	
	public const int BattleTargetFrameRate_WebPlayer	= 45;
	public const int BattleTargetFrameRate_Other		= 45;

	// Layer情報
	public const int Layer_Default	= 0;
	/// <summary>
	/// Custom layers start at 8 because Unity reserves 0 to 7 for built-in layers, and every value
	/// here must stay within Unity's 0 to 31 range.
	/// </summary>
	public const int Layer_Map		= 8;
	public const int Layer_Environment	= 9;
	public const int Layer_Grass		= 10;
	public const int Layer_Building		= 11;
	public const int Layer_Gauge		= 12;
	public const int Layer_TapEffect	= 13;
	public const int Layer_HUDMessage	= 14;
	public const string Layer_HUDMessage_Str	= "HUD";
	public const int Layer_Popup		= 15;

	public const int Layer_HUDBuildingGrass = 20;
	public const string Layer_HUDBuildingConstructingName = "Constructing";

	// スクリーンタッチ
	public const float ScreenTouchRangeFactor		= 0.8f;
	public const float ScreenTouchEventInterval		= 0.01f;

	//ショップステージ
	public const float	PayConstantTime	= 10f;//10秒

	//建物関連
	public const int BuildingIdMask				= 10000;
	public const int BuyGoldDiamondCost			= 100;
	public const int BuyGoldTaxRevenueFactor	= 10;
	public const int BuyGoldMinValue			= 100000;
	public const int AutoTapDiamondCost			= 1;
	public const int PreStageDiamondCost		= 10;
	public const float AutoTapPerSecond			= 16f;
	public const long MaxPreStageGold			= 99999999L;
	public const double ConstructBuildingFactor = 1.026690097d;
	public const double ResidentAdditionCostFactor1 = 1.026690097d;
	public const double ResidentAdditionCostFactor2 = 1.05d;
	public const float IntervalTimeToCollectGold = 10f;
	public const long MaxCollectionGoldToPreStage =  1000000000000L;
	public const long collectGoldRateToPreStage = 50L;

	public const int TapCountPerTaxRevenu = 270;

	public const int DefaultResidentKey = 101;
	public const int ResidentIncrementCount = 100;
	public const int FeverTimeIncrementResidentCount = 100;
	public const float ResumeIncrementResidentPerSec = 2f;

	public const int TextCounterUpdateCount = 60;

	public const float TaxRevenuePopupDelay = 0.5f;

	public const int CalendarPaddingItemCount = 6;
	public const int CalendarRevenueMarkerShowCount = 0;

	/// <summary>
	/// These delays are static fields rather than const, so code can change them at runtime, while
	/// each const above is copied into every use at compile time.
	/// </summary>
	public static float populationCountChangeDelay	= 1.45f;
	public static float goldCountChangeDelay	= 1.0f;
	/// <summary>
	/// Color is a struct, which C# does not allow as const, so each color is built by a call when
	/// the class is first used.
	/// </summary>
	public static Color PositiveFontColor		= ComponentUtils.UintToRGB(0x47E43CFFu);
	public static Color PositiveFontOutlineColor		= ComponentUtils.UintToRGB(0x435F43FFu);
	public static Color NegativeFontColor		= ComponentUtils.UintToRGB(0xFF4E4EFFu);
	public static Color NegativeFontOutlineColor		= ComponentUtils.UintToRGB(0x490B0B7Bu);
	public static long MaxTapCountNotice 	= 9000;
	public const long ParagraphTapCountToPrestige		= 1000;
	/// <summary>
	/// MaxTapCountToPreStage is ten times ParagraphTapCountToPrestige.
	/// </summary>
	public const long MaxTapCountToPreStage 	= 10000;
	public const long PeapleAmountToPreStage 	= 100000;
	public const int PreStageBonus_Diamond = 400;
	public const int PreStageBonus_Gold = 420000;
	public const long PreStigeBonus_Calculate_Factor = 250000;
	
	public const float TaxRevenueLastMessageOpenDelay = 0.4f;

	public const int TotalTaxRevenueParameter = 2;

	public const int PickupBuildingRatethreshold = 200;

	public const int Policy_AlertPopup_Peaple_IconId = 6;

	public const int MaxLoginBonusCount = 7;

	public const int PeriodHour = 4;

	public const float GrassWidth = 1.68f;
	public const float GrassHeight = 0.96f;


	public const int RateToStayInGridLine = 70;
	public const int RateToStayLimitLine = 10;
	public const float StopBuildingConstructingRate = 0.2f;
	public const int TapCountToCheckCompositeBuilding = 5;
	
	public const int CheckCompositeBuildingAmount = 5;

	public const int BuildingReserveMaxCount = 5;

	//売上金額の「＋」のタイミング調整用
	public const float TaxRevenueValueChangeMessageDelay = 0.0f;

}
