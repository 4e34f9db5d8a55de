/*
 * Drives one achievement row in a menu, whose data is a list of tiered entries and a status index
 * naming the tier in progress. Awake caches child widgets by path, Setup in the base stores list,
 * score, status and callback, and UpdateView redraws. Once the status reaches the list count the
 * row shows its completed look. Otherwise it shows either a progress gauge, which also reports
 * progress to Game Center, or a receive button whose click animates a star, advances the status,
 * invokes the callback and redraws.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class AchievementMenuItem : AchievementMenuItemBase
{
    /// <summary>
    /// Animator state played on a star when its reward is received; it is hashed once in Init and
    /// reused by PlayGetDiamondEffect.
    /// </summary>
    private static readonly string AnimationName = "Achievement@GetDiamond";

    protected int animationHash;
    protected Text diamondCount;
    protected Button receiveButton;
    protected Text receiveButtonText;
    protected GameObject gauge;
    protected Image gaugeAmount;
    protected Text gaugeCurrentValue;
    protected Text gaugeGoalValue;
    protected GameObject bgEnable;
    protected GameObject bgDisable;
    protected GameObject completedText;
    protected List<Transform> stars = new List<Transform>();

    static Color disableTextColor = ComponentUtils.UintToRGB(0x726F6FFFu);
    static Color enableTextColor = ComponentUtils.UintToRGB(0x323232FFu);

    protected override void Init ()
    {
        base.Init ();

		animationHash = Animator.StringToHash (AnimationName);
        bgEnable = transform.FindChild("BG/Enable").gameObject;
        bgDisable = transform.FindChild("BG/Disable").gameObject;
        completedText = transform.FindChild ("CompletedText").gameObject;
        var starsContainer = transform.FindChild ("Stars");
        // Stars are stored in child order, so star i stands for list entry i.
        for (int i = 0, max = starsContainer.childCount; i < max; i++) {
            stars.Add (starsContainer.GetChild (i));
        }
        diamondCount = transform.FindChild ("Bonus/Value").GetComponent<Text>();
        gauge = transform.FindChild ("Control/Gauge").gameObject;
        receiveButton = transform.FindChild ("Control/Receive").GetComponent<Button> ();
        receiveButtonText = receiveButton.transform.FindChild ("Text").GetComponent<Text>();
        gaugeAmount = gauge.transform.FindChild ("Value").GetComponent<Image>();
        gaugeCurrentValue = gaugeAmount.transform.FindChild ("Current").GetComponent<Text>();
        gaugeGoalValue = gaugeAmount.transform.FindChild ("Goal").GetComponent<Text>();

        SetLocalText ();
    }

    protected void SetLocalText() {
        LabelUtils.LabelFormat (receiveButtonText, "AchievementMenu_ReceiveButtonText");
        LabelUtils.LabelFormat (completedText.GetComponent<Text>(), "AchievementMenu_CompletedText");
    }

    public override void UpdateView ()
    {
        base.UpdateView ();
        UpdateBG ();

        if (IsCompleted ()) {
            UpdateCompletedView ();
        } else {
            UpdateAchievementView ();
        }
    }

    protected void UpdateBG()
    {
        bool isComplete = IsCompleted();
        bgEnable.SetActive(!isComplete);
        bgDisable.SetActive(isComplete);
    }

    protected void UpdateAchievementView() //まだ実績が達成されていないトロフィーの描画
    {
        completedText.SetActive (false);
        gauge.gameObject.SetActive (true);
        title.color = enableTextColor;
        condition.color = enableTextColor;
        receiveButton.gameObject.SetActive (true);
        diamondCount.transform.parent.gameObject.SetActive (true);

        // Starの描画処理
        for (int i = 0; i < achievementDataList.Count; i++) {
            AchievementDataModel achievementData = achievementDataList [i];
            // A star is lit only for tiers before the current status whose goal the score has
            // reached, e.g. status 2, score 50 and goals 10/50/100 light stars 0 and 1 but not 2.
            SetStarState (stars [i], (i < currentStatus) && (!(achievementData.goalCount > currentScore)));
        }

        var currentAchievement = achievementDataList [currentStatus]; // 現在の達成状況の実績を取得。
        diamondCount.text = currentAchievement.paymentDiamond.ToString();
        // A score at or above the current tier's goal means the reward is waiting, so the button
        // replaces the gauge.
        if (currentAchievement.goalCount <= currentScore) { //ダイヤの受け取り
            InitializeReceiveButton ();
        } else { //ゲージの描画
            InitializeGauge (achievementDataList, currentScore, currentStatus);
        }
    }

    protected void UpdateCompletedView() //すべて完了処理
    {
        completedText.SetActive (true);
        gauge.gameObject.SetActive (false);
        title.color = disableTextColor;
        condition.color = disableTextColor;
        receiveButton.gameObject.SetActive (false);
        diamondCount.transform.parent.gameObject.SetActive (false);
        for (int i = 0; i < achievementDataList.Count; i++) {
            SetStarState (stars [i], true);
        }
    }
    //現在の達成状況を取得。starの状態を反映するために使用する
    protected int GetCurrentIndex() {
        // Clamps the status to the last star, e.g. 3 stars and status 5 give index 2.
        return Math.Min(stars.Count - 1, currentStatus);
    }

    protected void InitializeGauge(List<AchievementDataModel> _list, long _score, int _currentStatus) {

        receiveButton.gameObject.SetActive(false);
        gauge.SetActive(true);
        var progress = GameCenterUtility.GetProgress (_list, _score, _currentStatus);

        var index = GetCurrentIndex ();
        var achievementData = _list [index];
        gaugeAmount.fillAmount = progress;
        gaugeCurrentValue.text = _score.ToString();
        gaugeGoalValue.text = _list [index].goalCount.ToString();

        SetProgressToGameCenter (achievementData, progress);
    }

    protected void SetProgressToGameCenter(AchievementDataModel _achievementData, float _progress) { //GameCenterにプログレスを送信
        // The ratio is scaled by 100 before sending, e.g. 0.4 is sent as 40.
        GameCenterUtility.ReportProgress (_achievementData.id, _progress * 100d);
    }

    protected void InitializeReceiveButton() { //受取ボタンの初期化
        // Clears handlers from earlier redraws so one click runs the handler below only once.
        receiveButton.onClick.RemoveAllListeners ();
        gauge.SetActive (false);
        receiveButton.gameObject.SetActive (true);

        receiveButton.onClick.AddListener (() => {
            SoundManager.Instance.PlaySE ("SE_Yes");
            // Guards the increment so a click can only advance the status while a tier remains.
            if (achievementDataList.Count - 1 >= currentStatus) {
                PlayGetDiamondEffect (GetCurrentIndex ());
                currentStatus++;
            }
            // The owner is told after currentStatus changes, and UpdateView then redraws from the
            // new status, which may switch to the gauge for the next tier or to the completed
            // view.
            incrementIndexCallback.Invoke();
            UpdateView ();
        });

        // A claimable reward means the tier's goal is met, so full progress (1, sent as 100) is
        // reported.
        SetProgressToGameCenter (achievementDataList [GetCurrentIndex ()], 1);
    }

    protected void PlayGetDiamondEffect(int _index) { //受取ボタンを押したとき、星が強調される
        // The animator on the lit child is enabled before playing, and the state restarts from
        // time zero on layer 0 on each click.
        var animator = stars [_index].FindChild ("On").GetComponent<Animator> ();
        animator.enabled = true;
        animator.PlayInFixedTime (animationHash, 0, 0.0f);
    }

    protected bool IsCompleted() {
        // The row is complete once the status has moved past every entry, e.g. a 3-entry list at
        // status 3.
        return achievementDataList.Count <= currentStatus;
    }

    protected void SetStarState(Transform _star, bool _isOn) {
        var on = _star.FindChild ("On").gameObject;
        var off = _star.FindChild ("Off").gameObject;
        on.SetActive (_isOn);
        off.SetActive (!_isOn);
    }
}
