using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A test starts the game as the start does: RootContext on a root object, a temporary save folder,
/// frames run through the stand-in.
/// </summary>
public abstract class GameTest : IDisposable
{
	/// <summary>
	/// A fresh folder per test, so no test reads another's saves.
	/// </summary>
	private readonly string saveFolder = Path.Combine(Path.GetTempPath(), "citytest-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Directory.CreateDirectory(saveFolder);
		// Set before the game starts, so its saves go to this test's folder.
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", saveFolder);
		Host.Reset();
	}

	public void Dispose()
	{
		Host.Reset();
		// Recursive, since the game leaves save files inside.
		Directory.Delete(saveFolder, true);
	}

	/// <summary>The start: the first scene's root object.</summary>
	protected static void Start()
	{
		new GameObject("Root").AddComponent<RootContext>();
	}

	/// <summary>Quits as the player does; the next start runs on the same save folder.</summary>
	protected static void Quit()
	{
		// Quit runs while the game's objects still exist, and Reset only after it.
		Host.Quit();
		Host.Reset();
	}

	/// <summary>From the start to the title scene, faded in.</summary>
	protected static void ToTitle()
	{
		Start();
		Host.Wait(10f);
		Assert.NotNull(Host.Find("Title"));
	}

	/// <summary>
	/// From the start into the city: the title's start button, the login bonus and the first-play policy popup
	/// closed as a player would, taps on.
	/// </summary>
	protected static void EnterCity()
	{
		ToTitle();
		Assert.True(Host.Click("Title/Canvas/Offset"));
		// Click results are ignored because either popup may not be up yet. The policy popup comes
		// only on first play.
		Assert.True(WaitUntil(() =>
		{
			Host.Click("GamePlay/MenuCanvas/LoginBonusMenu/Panel/CloseButton");
			Host.Click("GamePlay/PolicyCanvas/Window/CloseButton");
			return IsTapOn();
		}, 30f));
	}

	private static bool IsTapOn()
	{
		GamePlayView view = GamePlayContext.Instance != null ? GamePlayContext.Instance.view : null;
		return view != null && view.IsGamePlay() && view.IsTapOn() && !view.IsTimeStop();
	}

	/// <summary>Runs frames until the condition holds or the seconds of game time have passed.</summary>
	protected static bool WaitUntil(Func<bool> _condition, float _seconds = 10f)
	{
		// Counts 30 frames per game second, so 10 seconds gives 300 frames. The check after the
		// loop sees the last frame.
		for (int i = (int)(_seconds * 30); i > 0; i--)
		{
			if (_condition())
			{
				return true;
			}
			Host.Frame();
		}
		return _condition();
	}

	/// <summary>Taps, a frame each, until the condition holds within the seconds of game time.</summary>
	protected static void TapUntil(Func<bool> _condition, float _seconds = 10f)
	{
		// Each check taps once, so there are up to seconds × 30 + 1 taps.
		Assert.True(WaitUntil(() =>
		{
			Host.Tap();
			return _condition();
		}, _seconds));
	}

	protected static string TextAt(string _path)
	{
		return Host.Find(_path).GetComponent<Text>().text;
	}

	protected static GamePlayModel Model
	{
		get { return GamePlayContext.Instance.model; }
	}

	protected static bool Shown(string _path)
	{
		GameObject shown = Host.Find(_path);
		return shown != null && shown.activeInHierarchy;
	}

	/// <summary>Taps until the city counts one more tap (a completing building holds taps off a moment).</summary>
	protected static void TapCounted()
	{
		long before = Model.tapCount.Value;
		// At most 60 taps. A tap that counts twice fails the assertion.
		for (int i = 0; i < 60 && Model.tapCount.Value == before; i++)
		{
			Host.Tap();
		}
		Assert.Equal(before + 1, Model.tapCount.Value);
	}

	protected static void TapTo(long _tapCount)
	{
		while (Model.tapCount.Value < _tapCount)
		{
			TapCounted();
		}
	}
}
