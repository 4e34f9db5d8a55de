/*
 * Drives the game through Host clicks and taps to check the policy list and the new-city reset,
 * reading results from Model and from UI text found by scene path. Each test first brings the game
 * to the title or into a city. It then sets Model fields directly to skip long play, such as tap
 * counts, diamonds or unlock conditions. OpenList is the shared way into the list, and Reach puts
 * a policy's condition just below or exactly at its value. List rows are addressed by joining the
 * path constants with child names such as Policy_3 or NewCity.
 */
using System.Linq;
using System.Numerics;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The development policy list (unlock, select) and the new city (prestige).
/// </summary>
public class PolicyTests : GameTest
{
	private const string Window = "GamePlay/PolicyCanvas/Window";
	private const string Item = Window + "/ScrollView/Content/";
	private const string Alert = "GamePlay/AlertCanvas/Window/";
	private const string NewCityButton = "GamePlay/GameCanvas/Menu/NewCityButton";

	private static void OpenList()
	{
		// The close click's result is not asserted, so OpenList works whether or not the list is
		// already open, and the menu button then opens it anew.
		Host.Click(Window + "/CloseButton");
		Assert.True(Host.Click("GamePlay/GameCanvas/Menu/PolicyButton"));
	}

	[Fact]
	public void FirstPlayAndHudButtonOpenTheListWithEveryItem()
	{
		ToTitle();
		Host.Click("Title/Canvas/Offset");
		// Each poll tries to close the login bonus panel and returns true once the policy window
		// is shown; WaitUntil gives up after 30.
		Assert.True(WaitUntil(() =>
		{
			Host.Click("GamePlay/MenuCanvas/LoginBonusMenu/Panel/CloseButton");
			return Shown(Window);
		}, 30f));
		OpenList();

		Assert.Equal("No policy", TextAt(Item + "NoPolicy/Title"));
		Assert.True(Shown(Item + "NoPolicy/SelectButton"));
		// Row titles must match the master data order, so reordering that data changes this
		// expected array.
		Assert.Equal(new[] { "Housing", "Commerce", "Big buildings", "Spread out" },
			MST_PolicyConst.Instance.masterPolicyData.Select(_p => TextAt(Item + "Policy_" + _p.policyId + "/Title")));
		Assert.Equal("Population 50", TextAt(Item + "Policy_1/LockButton/State"));
		Assert.Equal("500 taps", TextAt(Item + "Policy_2/LockButton/State"));
		Assert.Equal("50 diamonds", TextAt(Item + "Policy_3/LockButton/State"));
		Assert.Equal("New cities: 1", TextAt(Item + "Policy_4/LockButton/State"));
		Assert.Equal("New city", TextAt(Item + "NewCity/Title"));
		Assert.Equal("1000 taps", TextAt(Item + "NewCity/LockButton/State"));
		// The new city row has no select button while its tap condition is unmet.
		Assert.False(Shown(Item + "NewCity/SelectButton"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void UnlockByDiamondsAsksAndOffersTheStoreWhenShort()
	{
		EnterCity();
		// 49 is one short of the 50-diamond price, so confirming shows the not-enough alert, and
		// its right button opens the shop.
		Model.diamond.Value = 49;
		OpenList();
		Assert.True(Host.Click(Item + "Policy_3/LockButton"));
		Assert.Equal("Unlock this policy for 50 diamonds?", TextAt(Alert + "Message"));
		Host.Click(Alert + "RightButton");
		Assert.Equal(LabelUtils.GetLocalTextSet("Alert_DiamondNotEnough").text, TextAt(Alert + "Message"));
		Host.Click(Alert + "RightButton");
		Assert.True(Shown("GamePlay/MenuCanvas/ShopMenu"));
		Assert.DoesNotContain(3, Model.unlockedPolicyType);

		Model.diamond.Value = 60;
		OpenList();
		Host.Click(Item + "Policy_3/LockButton");
		Host.Click(Alert + "RightButton");
		Assert.Contains(3, Model.unlockedPolicyType);
		// 60 - 50 = 10 left after the paid unlock.
		Assert.Equal(10, Model.diamond.Value);
		Assert.True(Shown(Item + "Policy_3/SelectButton"));
	}

	[Fact]
	public void SelectedPolicyIsMarkedAndNewBuildingsFollowIt()
	{
		EnterCity();
		Model.unlockedPolicyType.Add(1);
		OpenList();
		Assert.True(Host.Click(Item + "Policy_1/SelectButton"));

		Assert.Equal(1, Model.selectedPolicyType.Value);
		Assert.Equal("Housing", TextAt("GamePlay/GameCanvas/PolicyTitle/Text"));
		// Only the selected row's background leaves white; the NoPolicy row stays white.
		Assert.NotEqual(Color.white, Host.Find(Item + "Policy_1/Bg").GetComponent<Image>().color);
		Assert.Equal(Color.white, Host.Find(Item + "NoPolicy/Bg").GetComponent<Image>().color);

		// 1001 and 2001 can be built; the policy picks up 1001 only
		Host.Click(Window + "/CloseButton");
		// A large gold balance keeps cost out of the way, so 40 taps must yield at least five
		// buildings, all of id 1001.
		Model.gold.Value = 100000;
		for (int i = 0; i < 40; i++)
		{
			Host.Tap();
		}
		Assert.True(Model.buildings.Count >= 5);
		Assert.All(Model.buildings, _building => Assert.Equal(1001, _building.buildingId));

		OpenList();
		// Selecting NoPolicy sets the type back to 0 and returns the Housing row to white.
		Host.Click(Item + "NoPolicy/SelectButton");
		Assert.Equal(0, Model.selectedPolicyType.Value);
		Assert.Equal("No policy", TextAt("GamePlay/GameCanvas/PolicyTitle/Text"));
		Assert.Equal(Color.white, Host.Find(Item + "Policy_1/Bg").GetComponent<Image>().color);
	}

	[Fact]
	public void TapLimitOffersTheNewCityWhichClearsTheCity()
	{
		EnterCity();
		Model.unlockedPolicyType.Add(1);
		// 7 diamonds plus the 2-diamond bonus gives the 9 checked after confirming.
		Model.diamond.Value = 7;
		// A non-zero resident count lets the reset be seen setting every count to 0.
		Model.resident[102].count = 1000;
		// 10,000 taps one by one would take long: the count starts one below the limit
		Model.tapCount.Value = GameConst.MaxTapCountToPreStage - 1;
		TapUntil(() => Model.tapCount.Value == GameConst.MaxTapCountToPreStage);
		// One more tap past the limit leaves the count at the maximum, so the count is capped
		// there.
		Host.Tap();
		Assert.Equal(GameConst.MaxTapCountToPreStage, Model.tapCount.Value);
		Assert.True(WaitUntil(() => Shown(Alert + "Title") && TextAt(Alert + "Title") == "New city"));
		Assert.Equal("Start a new city? Bonus: 1680 gold and 2 diamonds.", TextAt(Alert + "Message"));
		// Gold and road points are saved before confirming so the +1680 bonus and the changed
		// roads can be compared.
		BigInteger gold = Model.gold.Value;
		var roads = MST_BuildingConst.Instance.roadPointList.ToList();

		Host.Click(Alert + "RightButton");
		Assert.Equal(1, Model.preStageCount.Value);
		Assert.Equal(gold + 1680, Model.gold.Value);
		Assert.Equal(9, Model.diamond.Value);
		Assert.Contains(1, Model.unlockedPolicyType);
		Assert.Equal(0, Model.tapCount.Value);
		Assert.Empty(Model.buildings);
		Assert.All(Model.resident.Values, _resident => Assert.Equal(0, _resident.count));
		Assert.NotEqual(roads, MST_BuildingConst.Instance.roadPointList);
		// Every new road point must lie on an occupied grid cell.
		Assert.All(MST_BuildingConst.Instance.roadPointList, _point => Assert.True(GridUtility.GetGridByIndexNo(_point).IsUsed()));

		Assert.True(WaitUntil(() => Host.Find("GamePlay/GameCanvas/Trophy").GetComponent<Animator>().playedStates.Contains("Trophy@Prestige")));
		Assert.Equal("2", TextAt("GamePlay/GameCanvas/Trophy/Count"));
		// Tap counting restarts from 0, and the HUD shows 1 after the first counted tap.
		TapUntil(() => Model.tapCount.Value == 1);
		Assert.Equal("1", TextAt("GamePlay/GameCanvas/Status/Tap/Text"));
		// the new city's starting resident builds its houses and shops again
		TapUntil(() => Model.buildings.Any(_b => _b.buildingId == 1001 || _b.buildingId == 2001), 60f);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void NewCityFromTheListAfter1000Taps()
	{
		EnterCity();
		// The menu's new-city button is hidden before the tap condition is met.
		Assert.False(Shown(NewCityButton));
		// 1,000 taps one by one would take long: the count starts there
		Model.tapCount.Value = GameConst.ParagraphTapCountToPrestige;
		// a building started on the cycle's last day (tap 1,079 = 3 * 270 + 269) runs past the calendar's items
		Model.tapCount.Value = 1078;
		// After one counted tap from 1078, exactly one building must exist before the new city is
		// started.
		TapCounted();
		Assert.Single(Model.buildings);
		Assert.True(Host.Click(NewCityButton));
		Assert.True(Host.Click(Item + "NewCity/SelectButton"));
		Assert.Equal("New city", TextAt(Alert + "Title"));
		Host.Click(Alert + "RightButton");

		Assert.Equal(1, Model.preStageCount.Value);
		Assert.Equal(0, Model.tapCount.Value);
		// Confirming closes the list and hides the menu button again.
		Assert.False(Shown(Window));
		Assert.False(Shown(NewCityButton));
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(1)]
	[InlineData(2)]
	[InlineData(4)]
	public void PolicyUnlocksOnceItsConditionIsReached(int _policyId)
	{
		EnterCity();
		// Offset -1 puts the value one below the condition, e.g. 49 if the condition were 50
		// residents, so the row reads Locked and a click unlocks nothing.
		Reach(_policyId, -1);
		OpenList();
		Assert.Equal("Locked", TextAt(Item + "Policy_" + _policyId + "/LockButton/Title"));
		Host.Click(Item + "Policy_" + _policyId + "/LockButton");
		Assert.DoesNotContain(_policyId, Model.unlockedPolicyType);

		// Offset 0 meets the condition exactly, so the row reads Unlock and one click unlocks it.
		Reach(_policyId, 0);
		OpenList();
		Assert.Equal("Unlock", TextAt(Item + "Policy_" + _policyId + "/LockButton/Title"));
		Host.Click(Item + "Policy_" + _policyId + "/LockButton");
		Assert.Contains(_policyId, Model.unlockedPolicyType);
		Assert.True(Shown(Item + "Policy_" + _policyId + "/SelectButton"));
	}

	// the policy's condition plus _offset: residents, taps or new cities
	private static void Reach(int _policyId, int _offset)
	{
		// Only the condition fields above 0 are applied, so each policy changes just its own kind
		// of Model value; statePrestigeCount is cast to int to fit preStageCount.
		PolicyModel policy = MST_PolicyConst.Instance.GetSelectedPolicyModel(_policyId);
		if (policy.stateResident > 0) Model.maxTotalResident.Value = policy.stateResident + _offset;
		if (policy.stateTapCount > 0) Model.maxTotalTapCount.Value = policy.stateTapCount + _offset;
		if (policy.statePrestigeCount > 0) Model.preStageCount.Value = (int)policy.statePrestigeCount + _offset;
	}
}
