/*
 * Starts the game from scratch, times the splash, title and start button with Host waits, and
 * checks that saved sound switches mute the right SoundManager sources. The first test captures
 * console output of Program commands to see the scene tree while the splash still shows. The sound
 * test also adds a second SoundManager to check that the first one stays the instance.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The start, splash, title and the sound settings.
/// </summary>
public class StartTests : GameTest
{
	[Fact]
	public void StartShowsSplashThenTitleWithVersion()
	{
		Start();
		// Console is redirected so the show command's output can be searched; finally restores it
		// even if Execute throws.
		TextWriter console = Console.Out;
		StringWriter screen = new StringWriter();
		Console.SetOut(screen);
		try
		{
			Program.Execute("wait 2");
			Program.Execute("show");
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.Contains("Splash/Canvas/Offset", screen.ToString());
		Assert.Null(Host.Find("Title"));

		// After 2 + 6 seconds the splash is gone and the title shows the app version.
		Host.Wait(6f);
		Assert.Null(Host.Find("Splash"));
		Assert.Equal("Ver." + Application.version, TextAt("Title/Canvas/VersionNo/VersionNo"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void StartButtonWorksOnlyAfterTheFade()
	{
		Start();
		// At 3.5 seconds the title exists but ignores the click; 2 seconds later the same click
		// starts game play and plays SE_Yes.
		Host.Wait(3.5f);
		Assert.NotNull(Host.Find("Title"));
		Host.Click("Title/Canvas/Offset");
		Assert.NotNull(Host.Find("Title"));
		Assert.False(SoundManager.Instance.IsPlayingSE("SE_Yes"));

		Host.Wait(2f);
		Assert.True(Host.Click("Title/Canvas/Offset"));
		Assert.True(SoundManager.Instance.IsPlayingSE("SE_Yes"));
		Assert.Equal(GameState.GamePlay, RootContext.Instance.gameStateMachine.gameState);
		Assert.NotNull(Host.Find("GamePlay"));
		Assert.Null(Host.Find("Title"));
	}

	[Theory]
	[InlineData(0, 1)]
	[InlineData(1, 0)]
	public void SoundSwitchesMuteTheSourcesAtTheSplash(int _bgm, int _se)
	{
		// The switches are saved before Start so they apply from the splash; 0 means muted.
		PlayerPrefs.SetInt("BGMSwitch", _bgm);
		PlayerPrefs.SetInt("SESwitch", _se);
		Start();
		Host.Wait(1f);
		AudioSource[] sources = Host.Find("Root").GetComponentsInChildren<AudioSource>();
		// SoundManager: BGM 2, SE 6, voice 1
		Assert.All(sources.Take(2), _source => Assert.Equal(_bgm == 0, _source.mute));
		Assert.All(sources.Skip(2).Take(6), _source => Assert.Equal(_se == 0, _source.mute));

		// the first scene's manager again, as a scene load would bring it: the kept one goes on alone
		GameObject again = new GameObject("SoundManager");
		again.AddComponent<SoundManager>();
		Host.Frame();
		// The added manager creates no sources, and Instance still names Root.
		Assert.Empty(again.GetComponentsInChildren<AudioSource>());
		Assert.Equal("Root", SoundManager.Instance.name);
	}
}
