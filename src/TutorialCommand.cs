/*
 * Loads tutorial data with the view's initializer as the callback. On finishing, it stores the
 * tutorial-done flag before entering gameplay.
 */
using UnityEngine;

public class TutorialCommand
{
    public void Excute()
    {
        TutorialContext.Instance.service.LoadInitData( TutorialContext.Instance.view.InitiallizeFromService );
    }

    // ゲームプレイに移動する。(オートバトル画面)
    public void GotoNextScene ()
    {
        // チュートリアル済みフラグフラグ
        PlayerPrefsUtils.SetIntToPlayerPrefs("TutorialFinishFlag", 1);

        // ゲームプレイへ移動
        RootContext.Instance.gameStateMachine.GotoNextScene(GameState.GamePlay);
    }
}
