/*
 * Checks the HUD and the first screens after the title, the daily login bonus and its day change
 * at GameConst.PeriodHour, how an open alert or the back key blocks taps, and the camera's zoom,
 * follow and drag limits.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The HUD, the login bonus, popups, the back key and the camera.
/// </summary>
public class HudTests : GameTest
{
	private const string Hud = "GamePlay/GameCanvas/Status/";
	private const string LoginBonus = "GamePlay/MenuCanvas/LoginBonusMenu/Panel/";
	private const string Alert = "GamePlay/AlertCanvas/Window";

	[Fact]
	public void EnterCityShowsHudAndFirstLoginBonus()
	{
		ToTitle();
		Assert.True(Host.Click("Title/Canvas/Offset"));
		// The login bonus shows first with loading gone, starting from 1,500 gold and zero taps
		// and population, with day 1's 5 diamonds already credited.
		Assert.True(WaitUntil(() => Shown("GamePlay/MenuCanvas/LoginBonusMenu")));
		Assert.False(Shown("GamePlay/Loading"));
		Assert.Equal("1,500", TextAt(Hud + "Gold/Text"));
		Assert.Equal("0", TextAt(Hud + "Population/Text"));
		Assert.Equal("0", TextAt(Hud + "Tap/Text"));
		Assert.Equal("5", TextAt(LoginBonus + "Days/Day1/Diamond/Text"));
		Assert.Equal("5", TextAt(Hud + "Diamond/Text"));
		Assert.Equal(5, Model.diamond.Value);

		// The click is retried each frame until the close button accepts it.
		Assert.True(WaitUntil(() => Host.Click(LoginBonus + "CloseButton")));
		Assert.True(WaitUntil(() => Shown("GamePlay/PolicyCanvas/Window")));
		// Taps stay off while the first-play policy popup shows and come on when it closes.
		Assert.False(GamePlayContext.Instance.view.IsTapOn());
		Assert.True(Host.Click("GamePlay/PolicyCanvas/Window/CloseButton"));
		Assert.True(GamePlayContext.Instance.view.IsTapOn());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void LoginBonusOnceADayThatChangesAtPeriodHour()
	{
		EnterCity();
		Quit();
		EnterCity();
		// A second entry on the same game day adds no bonus.
		Assert.Equal(5, Model.diamond.Value);

		Quit();
		DateTime now = DateTime.Now;
		// The game day changes at PeriodHour, so before that hour the latest change was
		// yesterday's. With PeriodHour 5, at 03:00 it is yesterday at 05:00. Saving a last date
		// one second earlier makes the next entry a new day, paying 10 more diamonds.
		DateTime dayChange = now.Date.AddHours(GameConst.PeriodHour);
		if (now < dayChange)
		{
			dayChange = dayChange.AddDays(-1);
		}
		PreviewLabs.PlayerPrefs.SetString("lastIngameDate", dayChange.AddSeconds(-1).ToBinary().ToString());
		EnterCity();
		Assert.Equal(5 + 10, Model.diamond.Value);
		Assert.Equal(2, Model.loginBonusCount.Value);
	}

	[Fact]
	public void TapWhileAlertIsOpenDoesNotCount()
	{
		EnterCity();
		bool confirmed = false;
		// A one-button alert has no left button and blocks taps until its right button runs the
		// callback.
		AlertUiView.Instance.SetAlertMessage(AlertPopupType.OneButtonAlert, "message", "title", null, "OK", null, () => confirmed = true);
		Assert.Equal("message", TextAt(Alert + "/Message"));
		Assert.False(Shown(Alert + "/LeftButton"));
		Host.Tap();
		Assert.Equal(0, Model.tapCount.Value);

		Assert.True(Host.Click(Alert + "/RightButton"));
		Assert.True(confirmed);
		Assert.False(Shown(Alert));
		Host.Tap();
		Assert.Equal(1, Model.tapCount.Value);
	}

	[Fact]
	public void BackKeyAsksToQuit()
	{
		EnterCity();
		Host.Key(KeyCode.Escape);
		Assert.Equal(LabelUtils.GetLocalTextSet("PopupMessage_GameQuit").text, TextAt(Alert + "/Message"));
		Host.Tap();
		Assert.Equal(0, Model.tapCount.Value);

		// The left button cancels quitting and taps resume, while the right button requests the
		// quit.
		Assert.True(Host.Click(Alert + "/LeftButton"));
		Host.Tap();
		Assert.Equal(1, Model.tapCount.Value);
		Assert.False(Host.QuitRequested);

		Host.Key(KeyCode.Escape);
		Assert.True(Host.Click(Alert + "/RightButton"));
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void CameraFollowsNewBuildingAndDragsWithinMap()
	{
		EnterCity();
		Camera camera = Camera.main;
		// the size-changed callback waits until the zoom out to the next level ends
		bool zoomed = false;
		// Five more used cells start a zoom out to level 2, and the callback fires only once that
		// zoom ends, not on the next frame.
		GamePlayContext.Instance.view.buildingManager.CountupUsedMass(5);
		camera.GetComponent<CameraController>().setCameraOrthgraphicSizeChangedCallback(() => zoomed = true);
		Host.Frame();
		Assert.False(zoomed);
		Assert.True(WaitUntil(() => zoomed, 3f));
		Assert.Equal(CameraController.Level2_CameraOrthographicSize, camera.orthographicSize, 2);

		Host.Tap();
		Host.Wait(2f);
		Vector3 building = GamePlayContext.Instance.view.GetBuildingList()[0].transform.position;
		Assert.Equal(building.x, camera.transform.position.x, 0.05);

		Host.Drag(100f, 0f);
		// Dragging 100 to the right moves the camera to the left.
		Assert.True(camera.transform.position.x < building.x - 0.1f);
		Host.Drag(-1e6f, -1e6f);
		// A huge drag clamps the camera so the view's edges sit at x 85 and y 49, its position
		// being the bound minus the half width (size times aspect) or the half height (size).
		Assert.Equal(85f - camera.orthographicSize * camera.aspect, camera.transform.position.x, 2);
		Assert.Equal(49f - camera.orthographicSize, camera.transform.position.y, 2);
	}
}
