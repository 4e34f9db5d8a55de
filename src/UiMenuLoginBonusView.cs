/*
 * Shows a login bonus popup with one icon per day. Setup fills each icon's diamond amount from
 * master data and marks the days up to the given index as received, animating the current day. The
 * close button stays disabled until that animation's callback enables it. Show plays a fanfare and
 * stores a close callback, and Hide restarts game time, runs that callback once and deactivates
 * the view.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class UiMenuLoginBonusView : BaseView {
    public delegate void CloseViewCallback();

    private CloseViewCallback closeViewCallback;

    private Button closeButton;

    public List<LoginBonusIcon> dayBonusIcons = new List<LoginBonusIcon>();

    private void Start() {
        this.closeButton = this.transform.FindChild("Panel/CloseButton").GetComponent<Button>();
        this.closeButton.onClick.AddListener(
            () => {
                this.Hide();
            });
        // Stays disabled until the current day's receive animation enables it in
        // SetCurrentBonusIndex.
        this.closeButton.interactable = false;
    }

	private void Update () {
    }


    public void Setup(int bonusIndex) {
        this.Init();
        for (var i = 0; i < this.dayBonusIcons.Count; i++) {
            this.dayBonusIcons[i].SetNumOfDiamondsText(SingletonScriptableObject<MST_LoginBonusDataConst>.Instance.GetDiamond(i));
        }

        this.SetCurrentBonusIndex(bonusIndex);
    }


    /// <summary>
    /// メニュー表示
    /// </summary>
    public void Show(CloseViewCallback callback = null) {

        SoundManager.Instance.PlaySE("SE_Fanfare");

        this.transform.gameObject.SetActive(true);

        this.closeViewCallback = callback;
    }

    /// <summary>
    /// メニュー非表示
    /// </summary>
    public void Hide(bool _isHideAll = false) {

        if (!_isHideAll) {
            SoundManager.Instance.PlaySE ("SE_No");
        }
        
        GamePlayContext.Instance.view.SetTimeScaleState (TimeScaleState.Start);

        // The callback is cleared after it runs, so it fires at most once per Show.
        if (this.closeViewCallback != null) {
            this.closeViewCallback();
            this.closeViewCallback = null;
        }
        this.transform.gameObject.SetActive(false);

    }


    public void SetCurrentBonusIndex(int index) {
        for (int i = 0; i < this.dayBonusIcons.Count; i++) {
            // With index 2, icons 0 and 1 are set as received without animation, icon 2 animates
            // and then enables closing, and icons 3 and up are shown as not received.
            bool bonusReceived = i <= index;

            if (i == index) {
                this.dayBonusIcons[i].SetReceivedWithAnimation(bonusReceived, () => {
                    this.closeButton.interactable = true;
                });
            } else {
                this.dayBonusIcons[i].SetReceived(bonusReceived);
            }
        }
    }
}
