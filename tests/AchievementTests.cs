/*
 * Drives the game through Host to check the residents menu, the achievement lists and the trophy
 * icon with its badge. Most tests enter a city, change the model by tapping or by setting values,
 * click controls by path, then compare texts, shown state and model values. Achievement rows share
 * one name, so Row renames a row by index before a path can reach it. Two tests call
 * GameCenterUtility directly to check progress and completion. Three tests end by checking that
 * Host.Errors stayed empty, so an exception logged during any frame fails them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The residents list, the achievements and the trophy.
/// </summary>
public class AchievementTests : GameTest
{
	private const string Items = "GamePlay/MenuCanvas/AchievementMenu/Panel/Contents/Achievement/Scroll/Items";
	private const string Badge = "GamePlay/GameCanvas/Trophy/Badge";

	/// <summary>The path of the achievement row at the index (the rows share one name).</summary>
	private static string Row(int _index)
	{
		// Renaming gives the row at the index a unique name, so the returned path reaches that row
		// and no same-named sibling.
		Host.Find(Items).transform.GetChild(_index).name = "Row" + _index;
		return Items + "/Row" + _index + "/";
	}

	[Fact]
	public void ResidentsListEachResidentButTheMayorWithItsCount()
	{
		EnterCity();
		// At least two residents must have a positive count, so the list holds more than one
		// nonzero count to compare.
		TapUntil(() => Model.resident.Values.Count(_resident => _resident.count > 0) >= 2, 120f);

		Assert.True(Host.Click("GamePlay/GameCanvas/Menu/ResidentButton"));

		Transform items = Host.Find("GamePlay/MenuCanvas/ResidentMenu/Scroll/Items").transform;
		// Every resident id but 101 is expected, in the dictionary's order, one row each.
		List<int> ids = Model.resident.Keys.Where(_id => _id != 101).ToList();
		Assert.Equal(ids.Count, items.childCount);
		for (int i = 0; i < ids.Count; i++)
		{
			Assert.Equal(LabelUtils.GetLocalTextSet("Resident_Name" + ids[i]).text, items.GetChild(i).Find("Name").GetComponent<Text>().text);
			// The "#,0" format groups thousands, so the label must use the same grouping as this
			// formatting.
			Assert.Equal(Model.resident[ids[i]].count.ToString("#,0"), items.GetChild(i).Find("Count").GetComponent<Text>().text);
			Assert.NotEqual("0", items.GetChild(i).Find("Count").GetComponent<Text>().text);
		}

		// the back key closes the list alone; with nothing open it asks to quit
		Host.Key(KeyCode.Escape);
		Assert.False(Shown("GamePlay/MenuCanvas/ResidentMenu"));
		Assert.False(Shown("GamePlay/AlertCanvas/Window"));
		Host.Key(KeyCode.Escape);
		Assert.Equal(LabelUtils.GetLocalTextSet("PopupMessage_GameQuit").text, TextAt("GamePlay/AlertCanvas/Window/Message"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AchievementsShowSevenListsAndReceivingAdvancesTheStep()
	{
		EnterCity();
		TapUntil(() => Model.cumulativeTapCount.Value >= 100, 120f);
		// 100 cumulative taps make a reward receivable, so the trophy badge is lit before the menu
		// opens.
		Assert.True(Host.Find(Badge).GetComponent<Image>().enabled);

		Assert.True(Host.Click("GamePlay/GameCanvas/Trophy"));
		Assert.Equal(7, Host.Find(Items).transform.childCount);
		string[] titles = { "Big city", "Pioneer", "Welcome", "Tapper", "Gifts", "Builder", "Rich" };
		Assert.Equal(titles, Enumerable.Range(0, 7).Select(_i => TextAt(Row(_i) + "Title")));
		// The gift list is at its first step with goal 1 and nothing received: the gauge reads 0
		// of 1 and no Receive button is shown.
		Assert.Equal("Gifts received: 1", TextAt(Row(4) + "Condition"));
		Assert.Equal("0", TextAt(Row(4) + "Control/Gauge/Value/Current"));
		Assert.Equal("1", TextAt(Row(4) + "Control/Gauge/Value/Goal"));
		Assert.False(Shown(Row(4) + "Control/Receive"));

		// 累計タップ 100 回: 受け取るとダイヤ、次の段階、星
		string tap = Row(3);
		Assert.Equal("Taps: 100", TextAt(tap + "Condition"));
		// While a reward is receivable, the gauge is hidden and Receive is shown instead.
		Assert.False(Shown(tap + "Control/Gauge"));
		long diamond = Model.diamond.Value;
		Assert.True(Host.Click(tap + "Control/Receive"));
		// The first tap step pays 5 diamonds and moves the step index to 1, whose goal is 1000;
		// one star lights, the second stays off.
		Assert.Equal(diamond + 5, Model.diamond.Value);
		Assert.Equal(1, Model.achievementStatus.cumulativeTapCount);
		Assert.Equal("Taps: 1000", TextAt(tap + "Condition"));
		Assert.Equal("1000", TextAt(tap + "Control/Gauge/Value/Goal"));
		Assert.False(Shown(tap + "Control/Receive"));
		Assert.True(Shown(tap + "Stars/Star1/On"));
		Assert.True(Shown(tap + "Stars/Star2/Off"));

		// 受け取れるものをすべて受け取るとバッジが消える
		for (int i = 0; i < 7; i++)
		{
			// The empty loop clicks until Click returns false, which happens once Receive is
			// missing, hidden or no longer clickable.
			while (Host.Click(Row(i) + "Control/Receive"))
			{
			}
		}
		Assert.False(Host.Find(Badge).GetComponent<Image>().enabled);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void CompletedListShowsCompleted()
	{
		EnterCity();
		// Ten previous stages meet all three prestige goals, so three receives pay 10, 20 and 50
		// diamonds.
		Model.preStageCount.Value = 10;
		Assert.True(Host.Click("GamePlay/GameCanvas/Trophy"));
		string prestige = Row(1);
		long diamond = Model.diamond.Value;
		for (int i = 0; i < 3; i++)
		{
			Assert.True(Host.Click(prestige + "Control/Receive"));
		}

		Assert.Equal(diamond + 10 + 20 + 50, Model.diamond.Value);
		Assert.True(GameCenterUtility.IsCompletedPrestigeCount());
		Assert.Equal("Completed", TextAt(prestige + "CompletedText"));
		Assert.False(Shown(prestige + "Control/Receive"));
		Assert.False(Shown(prestige + "Bonus"));
		Assert.All(new[] { 1, 2, 3 }, _star => Assert.True(Shown(prestige + "Stars/Star" + _star + "/On")));
		// After completion the Receive click fails and the step index stays at 3.
		Assert.False(Host.Click(prestige + "Control/Receive"));
		Assert.Equal(3, Model.achievementStatus.prestigeCount);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TrophyShowsTheNewCityCountAndItsIcon()
	{
		EnterCity();
		Assert.Equal("1", TextAt("GamePlay/GameCanvas/Trophy/Count"));
		Assert.Equal("UI/Trophy_1", Host.Find("GamePlay/GameCanvas/Trophy").GetComponent<Image>().sprite.name);
		Assert.False(Host.Find(Badge).GetComponent<Image>().enabled);

		Model.preStageCount.Value = 9;
		// The view is refreshed by hand before reading it: 9 previous stages show as 10 and switch
		// the icon to UI/Trophy_2.
		GamePlayContext.Instance.uiView.UpdateAchievementIconTrophy();
		Assert.Equal("10", TextAt("GamePlay/GameCanvas/Trophy/Count"));
		Assert.Equal("UI/Trophy_2", Host.Find("GamePlay/GameCanvas/Trophy").GetComponent<Image>().sprite.name);
	}

	[Fact]
	public void ProgressIsOfTheCurrentStepAndTheLastOnceCompleted()
	{
		var list = new List<AchievementDataModel>
		{
			new AchievementDataModel { goalCount = 100 },
			new AchievementDataModel { goalCount = 1000 }
		};
		// Step 0 has goal 100: 50 gives 0.5 and 150 is capped at 1; step 1 has goal 1000: 150
		// gives 0.15, checked to 4 decimals for float rounding; step 2 is past the end and gives
		// the last step's 1000 of 1000, which is 1.
		Assert.Equal(0.5f, GameCenterUtility.GetProgress(list, 50, 0));
		Assert.Equal(1f, GameCenterUtility.GetProgress(list, 150, 0));
		Assert.Equal(0.15f, GameCenterUtility.GetProgress(list, 150, 1), 4);
		Assert.Equal(1f, GameCenterUtility.GetProgress(list, 1000, 2));
	}

	[Fact]
	public void CompletedListsNoLongerRaiseTheBadge()
	{
		EnterCity();
		// 10^30 gold reaches the top goal, so progress is 1 and the badge lights until the step
		// index is set to 3 and the badge is refreshed.
		Model.cumulativeGoldCount.Value = BigInteger.Pow(10, 30);
		Assert.Equal(1f, GameCenterUtility.GetProgressCumulativeGoldCount());
		Assert.True(Host.Find(Badge).GetComponent<Image>().enabled);

		Model.achievementStatus.cumulativeGoldCount = 3;
		Assert.True(GameCenterUtility.IsCompletedCumulativeGoldCount());
		GamePlayContext.Instance.uiView.UpdateAchievementBadge();
		Assert.False(Host.Find(Badge).GetComponent<Image>().enabled);
	}
}
