/*
 * Checks the gift events that may come at each 50-tap mark (a flyer or a phone), the flying bonus
 * box and auto tap. Tests jump the tap count to one short of a mark and tap once, so a draw runs
 * without playing hundreds of taps. NextGift repeats this until a gift shows. DrawEvent and
 * ApplyEvent on GiftUiView, and OpenBonusBox on BonusUiView, are called directly so that rates and
 * rewards are tested without waiting for a random draw. Rates are checked as ranges over many
 * draws.
 */
using System.Linq;
using System.Numerics;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using GiftEvent = GiftUiView.GiftEvent;
using Vector3 = UnityEngine.Vector3;

/// <summary>
/// Gift events (flyer, phone), the bonus box and auto tap.
/// </summary>
public class GiftTests : GameTest
{
	private const string Gift = "GamePlay/Gift/";
	private const string Box = "GamePlay/Bonus/Box";
	private const string Alert = "GamePlay/AlertCanvas/Window/";
	/// <summary>
	/// The house's reserve button in the building list, which the sale test clicks.
	/// </summary>
	private const string House = "GamePlay/MenuCanvas/BuildingMenu/ListBox/Scroll/Items/Building_1001/Panel/BuildNextButton";

	// from one 50-tap mark to the next until the flyer or the phone comes
	private static string NextGift()
	{
		for (int i = 0; i < 20; i++)
		{
			// The next multiple of 50 above the count: at 73 taps, 73 / 50 is 1, so the mark is
			// 100 and the count jumps to 99.
			long mark = (Model.tapCount.Value / 50 + 1) * 50;
			Model.tapCount.Value = mark - 1;
			TapTo(mark);
			// One more frame lets a gift appear after the counted tap.
			Host.Frame();
			string gift = Shown(Gift + "Flyer") ? Gift + "Flyer" : Shown(Gift + "Phone") ? Gift + "Phone" : null;
			if (gift != null)
			{
				return gift;
			}
		}
		// Twenty marks without a gift fail the test instead of looping on.
		throw new Xunit.Sdk.XunitException("no gift came");
	}

	[Fact]
	public void TheFlyerOrThePhoneComesEvery50TapsAtTheRateElseTheBonusBox()
	{
		EnterCity();
		TapTo(49);
		Assert.False(Shown(Gift + "Flyer") || Shown(Gift + "Phone") || Shown(Box));
		int flyers = 0, phones = 0;
		bool box = false;
		// Forty marks, from 50 to 2000.
		for (int mark = 50; mark <= 2000; mark += 50)
		{
			Model.tapCount.Value = mark - 1;
			TapTo(mark);
			Host.Frame();
			flyers += Shown(Gift + "Flyer") ? 1 : 0;
			phones += Shown(Gift + "Phone") ? 1 : 0;
			box |= Shown(Box);
			GiftUiView.Instance.RunWayFlyer();
		}
		// 34 to 39 of the 40 marks must bring a flyer or a phone, each kind more than ten times,
		// and the box must show at least once.
		Assert.InRange(flyers + phones, 34, 39);
		Assert.True(flyers > 10 && phones > 10 && box);
	}

	[Fact]
	public void ClickingTheGiftGivesOneEventTellsThePlayerAndCountsAGift()
	{
		EnterCity();
		string gift = NextGift();
		Assert.True(Host.Click(gift));
		// A second click on the same gift must not give another event, so the gift count stays at
		// one.
		Host.Click(gift);
		Assert.Equal(1, Model.cumulativeGiftCount.Value);
		Assert.NotEmpty(TextAt(Alert + "Message"));
		Assert.True(Host.Click(Alert + "RightButton"));
		Host.Frame();
		Assert.False(Shown(gift));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void LeftAloneTheFlyerAndThePhoneLeaveWithNothing()
	{
		EnterCity();
		Model.diamond.Value = 7;
		string[] left = Enumerable.Range(0, 4).Select(_ =>
		{
			string gift = NextGift();
			// Each gift left alone must go away by itself within 70 seconds.
			Assert.True(WaitUntil(() => !Shown(gift), 70f));
			return gift;
		}).ToArray();
		Assert.Contains(Gift + "Flyer", left);
		Assert.Contains(Gift + "Phone", left);
		// Nothing was given: no gift counted, the seven diamonds untouched, no reservation and no
		// alert open.
		Assert.Equal(0, Model.cumulativeGiftCount.Value);
		Assert.Equal(7, Model.diamond.Value);
		Assert.Empty(Model.reservedBuildingIds);
		Assert.False(Shown(Alert.TrimEnd('/')));
	}

	[Fact]
	public void EachBonusBoxKindGivesItsReward()
	{
		EnterCity();
		// Three taps put a building under construction for the speed-up box to finish.
		TapTo(3);
		// 101 diamonds pay 100 for the gold popup and 1 for auto tap, ending at zero.
		Model.diamond.Value = 101;
		BonusUiView bonus = BonusUiView.Instance;

		BigInteger gold = Model.gold.Value;
		bonus.OpenBonusBox(BonusType.LittleGold);
		Assert.True(Host.Click(Box));
		Assert.Equal(gold + 10000, Model.gold.Value);
		Host.Frame();
		Assert.False(Shown(Box));

		Assert.Contains(Model.buildings, _b => _b.state == BuildingState.Building);
		bonus.OpenBonusBox(BonusType.ConstructSpeedUp);
		Assert.True(Host.Click(Box));
		// the box gives only its own reward, not the last one's again
		Assert.Equal(gold + 10000, Model.gold.Value);
		Assert.All(Model.buildings, _b => Assert.Equal(BuildingState.BuildingComplete, _b.state));
		Host.Frame();

		gold = Model.gold.Value;
		bonus.OpenBonusBox(BonusType.GoldPopup);
		Assert.True(Host.Click(Box));
		Assert.Equal("Get 100,000 gold for 100 diamonds?", TextAt(Alert + "Message"));
		Assert.True(Host.Click(Alert + "RightButton"));
		Assert.Equal(1, Model.diamond.Value);
		Assert.Equal(gold + 100000, Model.gold.Value);
		Host.Frame();

		bonus.OpenBonusBox(BonusType.AutoTap);
		Assert.True(Host.Click(Box));
		Assert.Equal("Auto tap for 10 seconds for 1 diamond?", TextAt(Alert + "Message"));
		Assert.True(Host.Click(Alert + "RightButton"));
		Assert.Equal(0, Model.diamond.Value);
		// The range allows the remaining time to have started counting down from 10.
		Assert.InRange(Model.autoTapRemainDuration.Value, 9.9f, 10f);
		Host.Frame();

		long population = ResidentModelUtils.GetTotalResidentCount();
		bonus.OpenBonusBox(BonusType.FeverTime);
		// Fever time adds 100 residents as soon as the box opens, with no click.
		Assert.Equal(population + 100, ResidentModelUtils.GetTotalResidentCount());
	}

	[Fact]
	public void TheBonusBoxFliesBetweenItsLoopPointsThenRunsAwayAfter20Seconds()
	{
		EnterCity();
		Transform bonus = Host.Find("GamePlay/Bonus").transform;
		// Loop points at x -2 and 2 and the exit at x 10 give known positions to check the box
		// against.
		bonus.FindChild("LoopStart").position = new Vector3(-2f, 1f, 0f);
		bonus.FindChild("LoopEnd").position = new Vector3(2f, 1f, 0f);
		bonus.FindChild("End").position = new Vector3(10f, 0f, 0f);
		Transform box = Host.Find(Box).transform;
		BonusUiView.Instance.OpenBonusBox(BonusType.LittleGold);
		Host.Wait(1f);
		// After one second the box has passed x 1, toward the loop end at x 2.
		Assert.True(box.position.x > 1f);
		Host.Wait(18.5f);
		Assert.True(Shown(Box));
		// Just before 20 seconds it is still looping, short of x 4.
		Assert.True(box.position.x < 4f);

		float farthest = 0f;
		Assert.True(WaitUntil(() =>
		{
			farthest = System.Math.Max(farthest, box.position.x);
			return !Shown(Box);
		}));
		// It then flies past x 9.4 toward the exit and hides, and a click on the hidden box
		// returns false.
		Assert.True(farthest > 9.4f);
		Assert.False(Host.Click(Box));
	}

	[Fact]
	public void AutoTapTaps16TimesASecondUntilItsTimeIsOverAndNotWhileAMenuIsOpen()
	{
		EnterCity();
		long taps = Model.tapCount.Value;
		// One second of auto tap at 16 taps a second should give 16 taps.
		Model.autoTapRemainDuration.Value = 1f;
		Assert.True(Host.Click("GamePlay/GameCanvas/Menu/ShopButton"));
		Host.Wait(2f);
		// With the shop open, no taps count and the remaining second is kept, since all 16 taps
		// come after closing.
		Assert.Equal(taps, Model.tapCount.Value);

		Assert.True(Host.Click("GamePlay/MenuCanvas/ShopMenu/CloseButton"));
		Host.Wait(2f);
		Assert.Equal(taps + 16, Model.tapCount.Value);
		Assert.Equal(0f, Model.autoTapRemainDuration.Value);
	}

	[Fact]
	public void TheDrawFollowsTheRatesAndOffersABuildingOnlyWhenOneIsAffordable()
	{
		EnterCity();
		// At 499 gold, one short of the 500-gold statue, no building offer is drawn, and the sale
		// comes 220 to 320 times in 1,000 draws.
		Model.gold.Value = 499;
		GiftEvent[] drawn = Enumerable.Range(0, 1000).Select(_ => GiftUiView.Instance.DrawEvent()).ToArray();
		Assert.DoesNotContain(GiftEvent.ChoiceBuilding, drawn);
		Assert.DoesNotContain(GiftEvent.SpecialBuilding, drawn);
		Assert.InRange(drawn.Count(_e => _e == GiftEvent.BuildingSaleTime), 220, 320);

		Model.gold.Value = 500;
		drawn = Enumerable.Range(0, 1000).Select(_ => GiftUiView.Instance.DrawEvent()).ToArray();
		Assert.InRange(drawn.Count(_e => _e == GiftEvent.ChoiceBuilding), 570, 670);

		GiftUiView.Instance.ApplyEvent(GiftEvent.ChoiceBuilding);
		Assert.Equal("Shall we build a Statue? It costs 500 gold.", TextAt(Alert + "Message"));
		Assert.True(Host.Click(Alert + "RightButton"));
		// Confirming the offer reserves the statue (3001), and the next tap builds it as the only
		// building.
		TapTo(Model.tapCount.Value + 1);
		Assert.Equal(3001, Assert.Single(Model.buildings).buildingId);

		// the next offer quotes the grown cost that the building is charged
		Model.gold.Value = 10000;
		GiftUiView.Instance.ApplyEvent(GiftEvent.ChoiceBuilding);
		// One statue raised its cost, and the new offer quotes that grown cost.
		Assert.NotEqual(500, Model.buildingMap[3001].cost);
		Assert.Equal("Shall we build a Statue? It costs " + LabelUtils.GetGoldDigitFormat(Model.buildingMap[3001].cost) + " gold.", TextAt(Alert + "Message"));
	}

	[Fact]
	public void TheSaleHalvesTheReserveCheckShowsOnTheCalendarAndEndsAfterItsTime()
	{
		EnterCity();
		// a day ahead: the tap below moves the current day's mark
		Image day = Host.Find("GamePlay/GameCanvas/Calendar/Panel/Clipping/Scroll/Items").GetComponentsInChildren<Image>()[3];
		// The day's color is kept so the sale's mark and its removal can both be checked.
		Color color = day.color;
		Model.gold.Value = 100;
		Model.diamond.Value = 100;
		GiftUiView.Instance.ApplyEvent(GiftEvent.BuildingSaleTime);
		Assert.StartsWith("Building sale! For 20 seconds", TextAt(Alert + "Message"));
		// Thirty seconds with the alert open leave the sale running, because its 20 seconds are
		// counted only after the alert is confirmed.
		Host.Wait(30f);
		Assert.True(GiftUiView.Instance.IsBuildingSaleTime());
		Assert.True(Host.Click(Alert + "RightButton"));
		Host.Wait(1f);
		Assert.NotEqual(color, day.color);

		// a 200 gold house: 100 gold is enough to reserve it in the sale, and the next tap builds it for that, not after
		Assert.True(Host.Click("GamePlay/GameCanvas/Menu/BuildingButton"));
		Assert.True(Host.Click(House));
		// During the sale the house gets a two-button confirmation instead of a refusal.
		Assert.True(Shown(Alert + "LeftButton"));
		Assert.True(Host.Click(Alert + "RightButton"));
		Assert.True(Host.Click("GamePlay/MenuCanvas/BuildingMenu/CloseButton"));
		TapCounted();
		Assert.Equal(1001, Assert.Single(Model.buildings).buildingId);
		// The 200-gold house costs 100 in the sale, leaving no gold.
		Assert.Equal(0, Model.gold.Value);
		Model.gold.Value = 100;
		Host.Wait(18f);
		Assert.True(GiftUiView.Instance.IsBuildingSaleTime());
		Host.Wait(1.5f);
		// About 20.5 seconds after confirming, the sale has ended and the calendar mark is gone.
		Assert.False(GiftUiView.Instance.IsBuildingSaleTime());
		Assert.Equal(color, day.color);
		Assert.True(Host.Click("GamePlay/GameCanvas/Menu/BuildingButton"));
		Assert.True(Host.Click(House));
		// Outside the sale 100 gold is short, so the one-button refusal shows.
		Assert.Equal("Not enough gold.", TextAt(Alert + "Message"));
		Assert.False(Shown(Alert + "LeftButton"));
	}
}
