/*
 * Checks the shop, option and help menus by clicking through their scene paths and reading Model,
 * SoundManager sources and PlayerPrefs. The gold purchase spends diamonds directly, while the
 * diamond purchase goes through Purchaser and adds diamonds only after ApproveNextPurchaseForTest.
 * Option toggles are checked twice: right away through muted audio sources, and after Quit and
 * EnterCity through the restored toggle states.
 */
using System.Linq;
using CompleteProject;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The shop (gold for diamonds, diamonds from the store), options and help.
/// </summary>
public class ShopOptionTests : GameTest
{
	private const string Shop = "GamePlay/MenuCanvas/ShopMenu";
	private const string BuyGold = Shop + "/Scroll/Items/BuyGold_101/Detail/";
	private const string Charge = Shop + "/Scroll/Items/Diamond_Charge(Clone)/Detail/";
	private const string Option = "GamePlay/OptionCanvas/Offset/Window/";
	private const string Help = "GamePlay/HelpCanvas/Offset/Window/";
	private const string OptionCanvas = "GamePlay/OptionCanvas";

	private static bool IsOn(string _toggle)
	{
		// Reads the isOn state of the named toggle under the sound panel, e.g. "BGM".
		return Host.Find(Option + "Panel/Sound/" + _toggle).GetComponent<Toggle>().isOn;
	}

	[Fact]
	public void BuyGoldPaysHundredDiamondsOnlyWhenThereAreEnough()
	{
		EnterCity();
		// 150 covers one 100-diamond purchase but not two: 150 - 100 = 50, and with 50 the click
		// returns false and nothing changes.
		Model.diamond.Value = 150;
		Assert.True(Host.Click("GamePlay/GameCanvas/Menu/ShopButton"));
		Assert.Equal("100", TextAt(BuyGold + "Buy/Image/Value"));
		Assert.Equal("Get 100,000 gold.", TextAt(BuyGold + "Description/Text"));

		var gold = Model.gold.Value;
		Assert.True(Host.Click(BuyGold + "Buy/Image"));
		Assert.Equal(50, Model.diamond.Value);
		Assert.Equal(gold + 100000, Model.gold.Value);

		Assert.False(Host.Click(BuyGold + "Buy/Image"));
		Assert.Equal(50, Model.diamond.Value);
		Assert.Equal(gold + 100000, Model.gold.Value);

		Host.Key(KeyCode.Escape);
		Assert.False(Shown(Shop));
		// Closing the shop with Escape must turn tapping back on.
		Assert.True(GamePlayContext.Instance.view.IsTapOn());
	}

	[Fact]
	public void BuyDiamondsIsAnsweredUnpaidAndTheShopStaysUsable()
	{
		EnterCity();
		Assert.True(Host.Click("GamePlay/GameCanvas/Menu/ShopButton"));
		Assert.Equal("Diamonds", TextAt(Charge + "Name/Text"));
		long diamond = Model.diamond.Value;
		// Without approval the click still works but adds no diamonds; after approval the same
		// click adds 100.
		Assert.True(Host.Click(Charge + "Buy/Image"));
		Assert.Equal(diamond, Model.diamond.Value);

		Purchaser.ApproveNextPurchaseForTest();
		Assert.True(Host.Click(Charge + "Buy/Image"));
		Assert.Equal(diamond + 100, Model.diamond.Value);

		Assert.True(Host.Click(Shop + "/CloseButton"));
		Assert.False(Shown(Shop));
	}

	[Fact]
	public void OptionSwitchesAreSavedAndComeBackAndHelpOpensFromThem()
	{
		EnterCity();
		AudioSource[] sources = SoundManager.Instance.GetComponentsInChildren<AudioSource>();
		Assert.True(Host.Click("GamePlay/GameCanvas/Menu/OptionButton"));
		Assert.True(Host.Click(Option + "Panel/Sound/BGM"));
		// BGM mutes only the first two sources; SE then mutes the next six, making eight.
		Assert.True(sources.Take(2).All(_source => _source.mute));
		Assert.False(sources[2].mute);
		Assert.True(Host.Click(Option + "Panel/Sound/SE"));
		Assert.True(Host.Click(Option + "Panel/Sound/Vibrate"));
		Assert.True(sources.Take(8).All(_source => _source.mute));
		Assert.True(OptionUiView.isVibrate);

		Assert.True(Host.Click(Option + "Panel/Help/Image"));
		Assert.False(Shown(OptionCanvas));
		for (int i = 1; i <= 8; i++)
		{
			Assert.Equal(LabelUtils.GetLocalTextSet("Help_Title_" + i).text, TextAt(Help + "ScrollPanel/Panel/Help_" + i + "/Title"));
		}
		Assert.Equal(LabelUtils.GetLocalTextSet("Help_Content_7").text, TextAt(Help + "ScrollPanel/Panel/Help_7/Contents"));
		Assert.True(Host.Click(Help + "CloseButton"));
		Assert.True(Shown(OptionCanvas));
		Assert.True(Host.Click(Option + "Panel/Help/Image"));
		Host.Key(KeyCode.Escape);
		// Escape closes only the top window: help first, then options.
		Assert.True(Shown(OptionCanvas) && !Shown("GamePlay/HelpCanvas"));
		Host.Key(KeyCode.Escape);
		Assert.False(Shown(OptionCanvas));
		// The default of 1 makes this fail if the switch was never saved.
		Assert.Equal(0, PlayerPrefs.GetInt("BGMSwitch", 1));

		// After a restart the mutes and toggle states must come back from the saved settings.
		Quit();
		EnterCity();
		Assert.True(SoundManager.Instance.GetBgmMute() && SoundManager.Instance.GetSeMute());
		Assert.False(IsOn("BGM"));
		Assert.False(IsOn("SE"));
		Assert.True(IsOn("Vibrate"));
	}
}
