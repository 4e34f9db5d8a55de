/*
 * Loads splash init data with the view's logo animation start as the callback, then advances the
 * state machine to Title.
 */
using UnityEngine;

public class SplashCommand
{
    public void Excute()
    {
        SplashContext.Instance.service.LoadInitData( SplashContext.Instance.view.InitiallizeFromService );
    }

    public void GotoNextScene()
    {
        RootContext.Instance.gameStateMachine.GotoNextScene(GameState.Title);
    }
}
