/*
 * Enters the tutorial scene from the title and taps until the scene is gone, then checks that the
 * finish flag is saved and game play has started.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The tutorial scene.
/// </summary>
public class TutorialTests : GameTest
{
	[Fact]
	public void TapsBuildTheTutorialBuildingThenGamePlayFollows()
	{
		ToTitle();
		RootContext.Instance.gameStateMachine.GotoNextScene(GameState.Tutorial);
		Host.Wait(2f);
		Assert.NotNull(Host.Find("Tutorial/_Game/_Map/MapBG"));
		Host.Tap();
		// One tap fills the building gauge partway, between half and almost full.
		Assert.InRange(Host.Find("Tutorial/_Game/_Map/_Building/TutorialBuilding/Gauge/Gauge/Bar").GetComponent<Image>().fillAmount, 0.5f, 0.99f);

		// At most 1000 taps, stopping as soon as the tutorial scene is unloaded.
		for (int i = 0; i < 1000 && Host.Find("Tutorial") != null; i++){
			Host.Tap();
		}

		Assert.Equal(1, PlayerPrefs.GetInt("TutorialFinishFlag", 0));
		Assert.Equal(GameState.GamePlay, RootContext.Instance.gameStateMachine.gameState);
		Assert.NotNull(Host.Find("GamePlay"));
		Assert.Null(Host.Find("Tutorial"));
		Assert.Empty(Host.Errors);
	}
}
