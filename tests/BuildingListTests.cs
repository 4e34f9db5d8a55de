/*
 * Drives the building menu by clicking scene paths and checks what it shows against the game
 * model. Each test enters the city and opens the list from the HUD's building button. It then
 * reads the item panels under Items, where each child is named "Building_" plus its id. The tests
 * cover the default first tab and its new badges, unlocking by taps, by population and by a
 * resident's arrival, reserving with diamonds, the refusal alerts in order, and the ways the menu
 * closes.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The building list (categories, items, new badges), reserving, the refusals and closing.
/// </summary>
public class BuildingListTests : GameTest
{
	private const string Menu = "GamePlay/MenuCanvas/BuildingMenu/";
	/// <summary>
	/// Items ends in a slash so that child paths can be appended to it, and ListedIds trims the
	/// slash to find the container itself.
	/// </summary>
	private const string Items = Menu + "ListBox/Scroll/Items/";

	private static void OpenList()
	{
		Assert.True(Host.Click("GamePlay/GameCanvas/Menu/BuildingButton"));
		// One second of game time lets the menu finish making its items before they are read,
		// since a loading screen shows while they are still being made.
		Host.Wait(1f);
	}

	private static string[] ListedIds()
	{
		// Only active children count, so hidden item objects in the container are left out, and
		// names come in sibling order, which the ordered array checks rely on.
		return Host.Find(Items.TrimEnd('/')).transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray();
	}

	private static void Reserve(int _buildingId)
	{
		Assert.True(Host.Click(Items + "Building_" + _buildingId + "/Panel/BuildNextButton"));
	}

	[Fact]
	public void TheListShowsTheFirstCategoryAndNewBadgesUntilTheTabIsLeft()
	{
		EnterCity();
		// Taps until at least one house (1001) exists, so that the Count value checked below is
		// nonzero.
		while (Model.buildingCounterDictionary[1001] == 0)
		{
			TapCounted();
		}
		// Clears the new flags of category 2 so that only Tab1 has a badge to check.
		GamePlayContext.Instance.service.RemoveNewlyBuildingIdsByCategory(2);
		OpenList();

		// The selected tab is the one that is not interactable, so this shows that the first
		// category opens by default.
		Assert.False(Host.Find(Menu + "TabGroup/Tab1").GetComponent<Button>().interactable);
		Assert.Equal(new[] { "Building_1001", "Building_1002", "Building_1003" }, ListedIds());
		string house = Items + "Building_1001/Panel/";
		Assert.Equal("House", TextAt(house + "Title"));
		Assert.Equal(LabelUtils.GetGoldDigitFormat(Model.buildingMap[1001].cost), TextAt(house + "CostSet/CostValue"));
		Assert.Equal("10", TextAt(house + "PopulationValue"));
		Assert.Equal("None", TextAt(house + "UnlockValue"));
		Assert.Equal("10", TextAt(house + "BuildNextButton/DiamondAmount"));
		Assert.Equal(Model.buildingCounterDictionary[1001].ToString(), TextAt(house + "Detail/Count/Value"));
		Assert.True(Shown(house + "BuildNextButton/BadgeIcon"));
		Assert.True(Shown(Menu + "TabGroup/Tab1/Badge"));
		Assert.False(Shown(Menu + "TabGroup/Tab2/Badge"));
		// 1002 unlocks at 30 taps, and the test expects the loop above to stop short of that, so
		// its panel shows the lock instead of the reserve button and the detail.
		Assert.Equal("30 taps", TextAt(Items + "Building_1002/Panel/UnlockValue"));
		Assert.True(Shown(Items + "Building_1002/Panel/BuildNextLock"));
		Assert.False(Shown(Items + "Building_1002/Panel/BuildNextButton"));
		Assert.False(Shown(Items + "Building_1002/Panel/Detail"));

		// Leaving Tab1 clears the new flags of its buildings, which is checked both on the badge
		// and in the model.
		Assert.True(Host.Click(Menu + "TabGroup/Tab2"));
		Host.Wait(1f);
		Assert.False(Shown(Menu + "TabGroup/Tab1/Badge"));
		Assert.False(Model.GetNewlyUnlockedBuildingIdsKeyValue(1001));
		Assert.Equal(Model.buildingMap.Values.Count(b => b.categoryId == 2), ListedIds().Length);
		// Substring(9) strips the nine-character "Building_" prefix to get the id back.
		Assert.All(ListedIds(), name => Assert.Equal(2, Model.buildingMap[int.Parse(name.Substring(9))].categoryId));
		// A population unlock has its own label, unlike the tap count shown for 1002.
		Assert.Equal("Population 30", TextAt(Items + "Building_2002/Panel/UnlockValue"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void BuildingsUnlockByTapsAndByPopulation()
	{
		EnterCity();
		// 29 and 30 bracket the unlock thresholds of 1002 (by taps) and 2002 (by population), so
		// each boundary is checked from both sides.
		Model.maxTotalTapCount.Value = 29;
		Model.maxTotalResident.Value = 29;
		Assert.DoesNotContain(1002, BuildingModelUtils.GetBuildableIds());
		Assert.DoesNotContain(2002, BuildingModelUtils.GetBuildableIds());
		Model.maxTotalTapCount.Value = 30;
		Model.maxTotalResident.Value = 30;
		Assert.Contains(1002, BuildingModelUtils.GetBuildableIds());
		Assert.Contains(2002, BuildingModelUtils.GetBuildableIds());
	}

	[Fact]
	public void AResidentsFirstArrivalUnlocksItsBuildingWithTheNewBadge()
	{
		EnterCity();
		Assert.DoesNotContain(3001, BuildingModelUtils.GetBuildableIds());
		// 120 seconds gives WaitUntil 3,600 frames, at 30 per second, for resident 103 to arrive.
		TapUntil(() => Model.resident[103].count > 0, 120f);
		OpenList();
		Assert.True(Host.Click(Menu + "TabGroup/Tab2"));
		Host.Wait(1f);
		Assert.True(Shown(Items + "Building_3001/Panel/BuildNextButton/BadgeIcon"));
		Assert.False(Shown(Items + "Building_3001/Panel/BuildNextLock"));
	}

	[Fact]
	public void AReservedBuildingIsPaidWithDiamondsAndBuiltNext()
	{
		EnterCity();
		Model.maxTotalTapCount.Value = 30;
		// 30 taps unlocks 1002, and the drop from 100 to 80 diamonds below is its reserve charge
		// of 20.
		Model.diamond.Value = 100;
		OpenList();

		Reserve(1002);
		Assert.Equal("Reserve Apartment as the next building?", TextAt("GamePlay/AlertCanvas/Window/Message"));
		Assert.True(Host.Click("GamePlay/AlertCanvas/Window/RightButton"));
		// Assert.Single fails unless exactly one icon sits in the next box.
		Transform icon = Assert.Single(Host.Find(Menu + "NextBox/NextItems").transform.Cast<Transform>());
		Assert.Equal(BuildingMenuItemUtility.GetBuildingIconImageResourcePath(1002), icon.GetComponent<Image>().sprite.name);
		Assert.Equal(80, Model.diamond.Value);

		Assert.True(Host.Click(Menu + "CloseButton"));
		// The first counted tap after closing builds the reserved apartment and empties the
		// reserve list.
		TapCounted();
		Assert.Equal(1002, Model.buildings.Last().buildingId);
		Assert.Empty(Model.reservedBuildingIds);
	}

	/// <summary>
	/// Always tries the house, which is open from the start, so only money or a full list can
	/// refuse it.
	/// </summary>
	private static void AssertRefusal(string _alert)
	{
		Reserve(1001);
		Assert.Equal(_alert, TextAt("GamePlay/AlertCanvas/Window/Message"));
		Assert.True(Host.Click("GamePlay/AlertCanvas/Window/RightButton"));
	}

	[Fact]
	public void EachRefusalShowsItsAlert()
	{
		EnterCity();
		// Fills the reserve list to its maximum through the service instead of the UI, so the
		// full-list refusal can be reached.
		for (int i = 0; i < GameConst.BuildingReserveMaxCount; i++)
		{
			GamePlayContext.Instance.service.AddReservedBuildingIdsFromBuildingList(1001);
		}
		Model.diamond.Value = 0;
		Model.gold.Value = 0;
		OpenList();

		// The expected order is diamonds, then gold, then list size, and each step raises one
		// resource so the next check is reached. The final asserts show that no refusal added an
		// entry or took diamonds.
		AssertRefusal("Not enough diamonds.");
		Model.diamond.Value = 100;
		AssertRefusal("Not enough gold.");
		Model.gold.Value = 100000;
		AssertRefusal("The reserve list is full.");
		Assert.Equal(GameConst.BuildingReserveMaxCount, Model.reservedBuildingIds.Count);
		Assert.Equal(100, Model.diamond.Value);
	}

	[Fact]
	public void TheListClosesByButtonAndByEscapeAndTapsCountAfter()
	{
		EnterCity();
		// closed while its items are still being made: the loading screen goes too
		Assert.True(Host.Click("GamePlay/GameCanvas/Menu/BuildingButton"));
		Assert.True(Shown("GamePlay/Loading"));
		Assert.True(Host.Click(Menu + "CloseButton"));
		Assert.False(Shown("GamePlay/Loading"));

		OpenList();
		Assert.Equal(3, ListedIds().Length);
		// A tap while the menu is open must not count.
		Host.Tap();
		Assert.Equal(0, Model.tapCount.Value);
		Assert.True(Host.Click(Menu + "CloseButton"));
		Assert.False(Shown(Menu.TrimEnd('/')));
		TapCounted();

		OpenList();
		// Escape closes the menu just as the close button does.
		Host.Key(KeyCode.Escape);
		Assert.False(Shown(Menu.TrimEnd('/')));
		TapCounted();
	}
}
