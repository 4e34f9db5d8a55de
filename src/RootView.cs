/*
 * Each frame it polls the Escape key and, only while both the state machine and the gameplay view
 * report gameplay, either runs a registered handler or stops time and opens a quit confirmation
 * popup. SetEscapeEvent and ClearEscapeEvent swap that handler, and cancelling the popup restarts
 * time.
 */
using UnityEngine;
using System;

public class RootView : BaseView
{

    public Action androidEscapeHandler;

    private bool isEscape = false;


    #region Unity Message
    void Update()
    {
        CheckInputBackButton();
    }
    #endregion

    // APKキーイベント用処理
    private void CheckInputBackButton()
    {
        // The null check on GamePlayContext.Instance comes before its view is used, relying on
        // left-to-right short-circuit evaluation.
        if (Input.GetKeyDown(KeyCode.Escape) && RootContext.Instance.gameStateMachine.IsGamePlay() && GamePlayContext.Instance != null && GamePlayContext.Instance.view.IsGamePlay())
        {
            // A registered handler replaces the default quit popup entirely.
            if (androidEscapeHandler != null)
            {
                androidEscapeHandler();
            }
            else
            {
                GamePlayContext.Instance.view.SetTimeScaleState(TimeScaleState.Stop);
                PopupMessageUtils.Instance.SetPopupMessage(MessagePopupType.TwoButton,
                                                           LabelUtils.GetLocalTextSet("PopupMessage_GameQuit").text,
                                                           null,
                                                           LabelUtils.GetLocalTextSet("Button_Cancel").text,
                                                           CancelPopup,
                                                           LabelUtils.GetLocalTextSet("Button_Confirm").text,
                                                           QuitGame);
            }


        }
    }


    private void CancelPopup()
    {
        // Undoes the Stop that was set when the quit popup opened.
        GamePlayContext.Instance.view.SetTimeScaleState(TimeScaleState.Start);
    }

    public void SetEscapeEvent(Action _event = null)
    {
        // Calling it with no argument leaves no handler, so Escape falls back to the quit popup.
        androidEscapeHandler = _event;
    }

    public void ClearEscapeEvent(bool closeAlertPopup = false)
    {
        androidEscapeHandler = null;
        if (closeAlertPopup){
            AlertUiView.Instance.ClosePopup();
        }
    }

    private void CheckInputHomeButton()
    {
        if (Input.GetKeyDown(KeyCode.Home))
        {

        }
    }

}
