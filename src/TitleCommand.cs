/*
 * Starts the title BGM and loads title data with the view's initializer as the callback.
 * GotoNextScene picks the next state from the saved tutorial flag.
 */
using UnityEngine;

public class TitleCommand
{
    public void Excute()
    {
        SoundManager.Instance.PlayBGM("GamePlay_BGM");
        TitleContext.Instance.service.LoadInitData( TitleContext.Instance.view.InitiallizeFromService );
    }

    public void GotoNextScene()
    {
        // TutorialCommand sets this flag to 1, and both branches lead to GamePlay.
        if (PlayerPrefsUtils.GetIntFromPlayerPrefs("TutorialFinishFlag", 0) == 1)
        {
            RootContext.Instance.gameStateMachine.GotoNextScene(GameState.GamePlay);
        }
        else
        {
            RootContext.Instance.gameStateMachine.GotoNextScene(GameState.GamePlay);
        }
    }
}
