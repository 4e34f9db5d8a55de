/*
 * A Unity list row for one entry in a policy picker, in one of three kinds: a regular policy, the
 * "no policy" choice, or a new-city entry tied to prestige. SetPolicyItemData stores the kind and
 * model and, for regular policies, picks which requirement governs unlocking. InitPolicyItemInfo
 * then fills the text, thumbnail and button visibility from the shared GamePlayContext model and
 * the PolicyManager sprite tables. Select and unlock clicks write back to that shared model
 * (selected policy, unlocked list, diamond balance) or open alerts whose confirm callbacks finish
 * the action. The canClick and isUnlocked flags are recomputed on each render and gate the click
 * handlers.
 */
using System;
using System.Numerics;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class PolicyItemHandler : BaseView
{
  [SerializeField]
  private Transform unlockBg;
  [SerializeField]
  private Text policyTitle;
  [SerializeField]
  private Text policyDetail;
  [SerializeField]
  private Image thumbnailImage;
  [SerializeField]
  public PolicyModel policyModel = new PolicyModel();
  [SerializeField]
  public PolicyItemType policyItemType = PolicyItemType.NoPolicy;
  [SerializeField]
  private Transform selectButtonTransform;
  [SerializeField]
  private Text selectButtonTitle;
  [SerializeField]
  private Text selectButtonText;
  [SerializeField]
  private Button selectButton;
  [SerializeField]
  private Image selectButtonSprite;
  [SerializeField]
  private Transform lockButtonTransform;
  [SerializeField]
  private Text lockButtonStateText;
  [SerializeField]
  private Text lockButtonTitle;
  [SerializeField]
  private Button unlockButton;
  [SerializeField]
  private Transform unlockIcon;
  [SerializeField]
  private Transform lockIcon;
  [SerializeField]
  private Image lockButtonSprite;
  [SerializeField]
  private PolicyState policyState;
  private bool isUnlocked;
  /// <summary>
  /// Gates both OnClickSelectButton and OnClickUnlockButton. Each branch of InitPolicyItemInfo, or
  /// CheckUnlockButtonState, sets it again.
  /// </summary>
  private bool canClick = true;

  /// <summary>
  /// Hides both buttons and both icons until InitPolicyItemInfo decides which ones to show.
  /// </summary>
  public override void Init()
  {
    ComponentUtils.SetActiveTransform(this.selectButtonTransform, false);
    ComponentUtils.SetActiveTransform(this.lockButtonTransform, false);
    ComponentUtils.SetActiveTransform(this.unlockIcon, false);
    ComponentUtils.SetActiveTransform(this.lockIcon, false);
  }

  public override void NotifyDestroy()
  {
  }

  private void Start()
  {
    // InitPolicyState writes these same two labels, and the new-city branch of InitPolicyItemInfo
    // replaces selectButtonText, so whichever runs last decides the shown text.
    this.selectButtonText.text = LabelUtils.GetLocalTextSet("Policy_SelectButton").text;
    this.selectButtonTitle.text = LabelUtils.GetLocalTextSet("Policy_SelectButtonTitle").text;
  }

  /// <summary>
  /// For NoPolicy or PolicyWithNewCity the model may be null, which is why InitPolicyState returns
  /// early for those kinds.
  /// </summary>
  public void SetPolicyItemData(PolicyItemType _policyItemType, PolicyModel _policyData = null)
  {
    this.policyItemType = _policyItemType;
    this.policyModel = _policyData;
    this.InitPolicyState();
  }

  private void InitPolicyState()
  {
    if (this.policyItemType != PolicyItemType.Policy)
      return;
    // Runs before policyState is chosen. If it unlocks the policy, the render it triggers takes
    // the unlocked branch, which does not read policyState.
    this.AddDefaultPolicy();
    // A threshold of -1 means unused, and the first threshold above -1 wins, in this order.
    // Example: stateResident -1 and stateTapCount 500 gives TapCount. A free policy with all four
    // thresholds at 0 ends up as Resident.
    if (this.policyModel.stateResident > -1L)
      this.policyState = PolicyState.Resident;
    else if (this.policyModel.stateTapCount > -1L)
      this.policyState = PolicyState.TapCount;
    else if (this.policyModel.stateDiamond > -1L)
      this.policyState = PolicyState.Diamond;
    else if (this.policyModel.statePrestigeCount > -1L)
      this.policyState = PolicyState.PrestigeCount;
    this.selectButtonText.text = LabelUtils.GetLocalTextSet("Policy_SelectButton").text;
    this.selectButtonTitle.text = LabelUtils.GetLocalTextSet("Policy_SelectButtonTitle").text;
  }

  public void InitPolicyItemInfo()
  {
    switch (this.policyItemType)
    {
      case PolicyItemType.Policy:
        this.policyTitle.text = LabelUtils.GetLocalTextSet(this.policyModel.titleMessageId).text;
        this.policyDetail.text = LabelUtils.GetLocalTextSet(this.policyModel.detailMessageId).text;
        // Thumbnails are indexed by policy id, and the NoPolicy row uses index 0.
        this.thumbnailImage.sprite = PolicyManager.Instance.policyThumbnailRCS[this.policyModel.policyId];
        this.isUnlocked = this.CheckIsUnlocked();
        ComponentUtils.SetActiveTransform(this.selectButtonTransform, this.isUnlocked);
        ComponentUtils.SetActiveTransform(this.lockButtonTransform, !this.isUnlocked);
        ComponentUtils.SetActiveTransform(this.policyDetail.transform, true);
        if (!this.isUnlocked)
        {
          // The return value is ignored here; what matters is the canClick value it sets, which
          // OnClickUnlockButton reads.
          this.CheckUnlockButtonState();
          this.SetUnlockButtonState();
          break;
        }
        // Reset because an earlier locked render may have left it false.
        this.canClick = true;
        this.selectButton.onClick.RemoveAllListeners();
        this.selectButton.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickSelectButton));
        // In this class, index 1 is used for every active select button, 2 for an unlock button
        // that can be pressed, and 3 for one that cannot.
        this.selectButtonSprite.sprite = PolicyManager.Instance.policyButtonIconRC[1];
        this.selectButtonTitle.color = Color.white;
        break;
      case PolicyItemType.NoPolicy:
        // The no-policy row is always unlocked and selectable. Selecting it stores 0 as the
        // selected policy, and SetBackgroundToSelectState compares against 0.
        this.isUnlocked = true;
        this.canClick = true;
        this.policyTitle.text = LabelUtils.GetLocalTextSet("Policy_NoPolicy_Title").text;
        this.policyDetail.text = LabelUtils.GetLocalTextSet("Policy_NoPolicy_Detail").text;
        this.thumbnailImage.sprite = PolicyManager.Instance.policyThumbnailRCS[0];
        ComponentUtils.SetActiveTransform(this.policyDetail.transform, true);
        ComponentUtils.SetActiveTransform(this.unlockBg, true);
        ComponentUtils.SetActiveTransform(this.selectButtonTransform, true);
        ComponentUtils.SetActiveTransform(this.lockButtonTransform, false);
        this.selectButtonSprite.sprite = PolicyManager.Instance.policyButtonIconRC[1];
        this.selectButtonTitle.color = Color.white;
        this.selectButton.onClick.RemoveAllListeners();
        this.selectButton.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickSelectButton));
        break;
      case PolicyItemType.PolicyWithNewCity:
        this.policyTitle.text = LabelUtils.GetLocalTextSet("Policy_WithNewStige").text;
        this.policyDetail.text = LabelUtils.GetLocalTextSet("Policy_WithNewStige_Detail").text;
        this.lockButtonStateText.text = LabelUtils.GetLocalTextSet("Policy_Unlock_State_TapCount", GameConst.ParagraphTapCountToPrestige).text;
        this.thumbnailImage.sprite = PolicyManager.Instance.policyThumbnailRCS[PolicyManager.NewCityThumbnailId];
        ComponentUtils.SetActiveTransform(this.policyDetail.transform, true);
        // Compares the current tapCount, not the maxTotalTapCount that regular policies use.
        // Example: with a threshold of 1000, a tapCount of 999 takes the locked path.
        if (GamePlayContext.Instance.model.tapCount.Value >= GameConst.ParagraphTapCountToPrestige)
        {
          this.isUnlocked = true;
          this.canClick = true;
          ComponentUtils.SetActiveTransform(this.selectButtonTransform, true);
          ComponentUtils.SetActiveTransform(this.lockButtonTransform, false);
          ComponentUtils.SetActiveTransform(this.lockIcon, false);
          ComponentUtils.SetActiveTransform(this.unlockIcon, false);
          this.selectButtonSprite.sprite = PolicyManager.Instance.policyButtonIconRC[1];
          this.selectButtonTitle.color = Color.white;
          this.selectButton.onClick.RemoveAllListeners();
          this.selectButton.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickSelectButton));
          this.selectButtonText.text = LabelUtils.GetLocalTextSet("Policy_SelectButtonWithNewCity").text;
          this.lockButtonTitle.text = LabelUtils.GetLocalTextSet("Policy_Lock_ButtonTitle").text;
          break;
        }
        this.isUnlocked = false;
        // Setting this to false makes OnClickSelectButton ignore clicks, even if a listener added
        // by an earlier unlocked render is still attached.
        this.canClick = false;
        ComponentUtils.SetActiveTransform(this.selectButtonTransform, false);
        ComponentUtils.SetActiveTransform(this.lockButtonTransform, true);
        ComponentUtils.SetActiveTransform(this.lockIcon, true);
        ComponentUtils.SetActiveTransform(this.unlockIcon, false);
        this.lockButtonSprite.sprite = PolicyManager.Instance.policyButtonIconRC[3];
        break;
    }
    // The highlight is recomputed after every branch, so re-rendering also refreshes the selection
    // colour.
    this.SetBackgroundToSelectState();
  }

  private bool CheckIsUnlocked()
  {
    return GamePlayContext.Instance.model.unlockedPolicyType.Contains(this.policyModel.policyId);
  }

  /// <summary>
  /// A policy whose four thresholds are all zero counts as free and is unlocked as soon as its data
  /// is set. Any nonzero threshold, including -1, skips this.
  /// </summary>
  private void AddDefaultPolicy()
  {
    if (this.policyModel.stateDiamond != 0L || this.policyModel.statePrestigeCount != 0L || this.policyModel.stateResident != 0L || this.policyModel.stateTapCount != 0L)
      return;
    this.selectButtonSprite.sprite = PolicyManager.Instance.policyButtonIconRC[1];
    this.selectButtonTitle.color = Color.white;
    this.UnlockPolicy();
  }

  /// <summary>
  /// Resident and tap requirements are checked against maximum totals, and prestige against the
  /// current count. Diamond is always pressable because the cost is charged only at confirmation.
  /// Example: with stateResident 200 and maxTotalResident 250, canClick becomes true, the unlock
  /// icon shows and sprite 2 is used.
  /// </summary>
  private bool CheckUnlockButtonState()
  {
    switch (this.policyState)
    {
      case PolicyState.Resident:
        this.canClick = GamePlayContext.Instance.model.maxTotalResident.Value >= this.policyModel.stateResident;
        break;
      case PolicyState.TapCount:
        this.canClick = GamePlayContext.Instance.model.maxTotalTapCount.Value >= this.policyModel.stateTapCount;
        break;
      case PolicyState.Diamond:
        this.canClick = true;
        break;
      case PolicyState.PrestigeCount:
        this.canClick = GamePlayContext.Instance.model.preStageCount.Value >= this.policyModel.statePrestigeCount;
        break;
    }
    if (this.canClick)
    {
      this.unlockButton.onClick.RemoveAllListeners();
      this.unlockButton.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickUnlockButton));
      ComponentUtils.SetActiveTransform(this.lockIcon, false);
      // A diamond unlock hides the unlock icon even when it is pressable.
      if (this.policyState != PolicyState.Diamond)
      {
        ComponentUtils.SetActiveTransform(this.unlockIcon, true);
      }
      else
      {
        ComponentUtils.SetActiveTransform(this.unlockIcon, false);
      }
      this.lockButtonSprite.sprite = PolicyManager.Instance.policyButtonIconRC[2];
      this.lockButtonTitle.text = LabelUtils.GetLocalTextSet("Policy_Unlock_ButtonTitle").text;
    }
    else
    {
      this.lockButtonSprite.sprite = PolicyManager.Instance.policyButtonIconRC[3];
      ComponentUtils.SetActiveTransform(this.lockIcon, true);
      ComponentUtils.SetActiveTransform(this.unlockIcon, false);
      this.lockButtonTitle.text = LabelUtils.GetLocalTextSet("Policy_Lock_ButtonTitle").text;
    }
    return this.canClick;
  }

  /// <summary>
  /// Fills the requirement text with the threshold of the chosen state. Other item kinds set their
  /// own text in InitPolicyItemInfo.
  /// </summary>
  private void SetUnlockButtonState()
  {
    if (this.policyItemType != PolicyItemType.Policy)
      return;
    switch (this.policyState)
    {
      case PolicyState.Resident:
        this.lockButtonStateText.text = LabelUtils.GetLocalTextSet("Policy_Unlock_State_Resident", this.policyModel.stateResident).text;
        break;
      case PolicyState.TapCount:
        this.lockButtonStateText.text = LabelUtils.GetLocalTextSet("Policy_Unlock_State_TapCount", this.policyModel.stateTapCount).text;
        break;
      case PolicyState.Diamond:
        this.lockButtonStateText.text = LabelUtils.GetLocalTextSet("Policy_Unlock_State_Diamond", this.policyModel.stateDiamond).text;
        break;
      case PolicyState.PrestigeCount:
        this.lockButtonStateText.text = LabelUtils.GetLocalTextSet("Policy_Unlock_State_PrestigeCount", this.policyModel.statePrestigeCount).text;
        break;
    }
  }

  public void OnClickDetailButton()
  {
    SoundManager.Instance.PlaySE("SE_Yes");
    if (this.policyItemType == PolicyItemType.Policy)
    {
      // The image path combines the numeric system-language value with the policy id. For example,
      // language value 10 and policy id 3 give "PolicyDetail/Policy_10_3".
      AlertUiView.Instance.SetImageAlertMessage(AlertPopupType.OneButtonAlert, new StringBuilder("PolicyDetail/Policy_").AppendFormat("{0}_{1}", (int) Application.systemLanguage, this.policyModel.policyId).ToString(), null, LabelUtils.GetLocalTextSet("Button_Confirm").text, null, null);
    }
    else
    {
      if (this.policyItemType != PolicyItemType.PolicyWithNewCity)
        return;
      // The gold bonus scales with one more than the prestige count, so a preStageCount of 2 shows
      // 3 × PreStageBonus_Gold. BigInteger keeps the product from overflowing.
      string digitFormat = LabelUtils.GetGoldDigitFormat(GameConst.PreStageBonus_Gold * (BigInteger) (GamePlayContext.Instance.model.preStageCount.Value + 1L));
      AlertUiView.Instance.SetAlertMessage(AlertPopupType.OneButtonAlert, LabelUtils.LabelFormat(LabelUtils.GetLocalTextSet("PreStage_TapLimit_ConfirmMessage", digitFormat, GameConst.PreStageBonus_Diamond).text), null, null, LabelUtils.GetLocalTextSet("Button_Confirm").text, null, null);
    }
  }

  public void OnClickSelectButton()
  {
    if (!this.canClick)
      return;
    SoundManager.Instance.PlaySE("SE_Yes");
    switch (this.policyItemType)
    {
      case PolicyItemType.Policy:
        GamePlayContext.Instance.model.selectedPolicyType.Value = this.policyModel.policyId;
        break;
      case PolicyItemType.NoPolicy:
        GamePlayContext.Instance.model.selectedPolicyType.Value = 0;
        break;
      case PolicyItemType.PolicyWithNewCity:
        long totalResidentCount = ResidentModelUtils.GetTotalResidentCount();
        // Both message values are derived from the total resident count and rounded up. Example:
        // 1000 residents gives 1680 and 2.
        string message = LabelUtils.GetLocalTextSet("PreStage_TapLimit_ConfirmMessage", Mathf.CeilToInt(1.68f * totalResidentCount), Mathf.CeilToInt(0.0016f * totalResidentCount)).text;
        // Prestige runs only if the second button is confirmed; no selection is stored for this
        // kind.
        AlertUiView.Instance.SetAlertMessage(AlertPopupType.TwoButtonAlert, message, LabelUtils.LabelFormat(LabelUtils.GetLocalTextSet("PreStage_TapLimit_ConfirmMessage_Title").text), LabelUtils.GetLocalTextSet("Button_Cancel").text, LabelUtils.GetLocalTextSet("Button_Confirm").text, null, new Action(this.SelectPolicyWithPrestige));
        break;
    }
    // Runs for all three kinds, including the new-city case before its alert is answered.
    PolicyManager.Instance.ResetBackgroundToSelected();
    PolicyManager.Instance.OpenPolicyTitle();
  }

  /// <summary>
  /// Closes the policy UI first, then starts the prestige confirmation.
  /// </summary>
  private void SelectPolicyWithPrestige()
  {
    PolicyManager.Instance.OnClickCloseButton();
    PreStageManager.Instance.ConfirmPreStageToTapCountLimit();
  }

  public void OnClickUnlockButton()
  {
    // Only regular policies unlock through this button; the new-city row has no unlock listener
    // added by this class.
    if (this.policyItemType != PolicyItemType.Policy || !this.canClick)
      return;
    SoundManager.Instance.PlaySE("SE_Yes");
    switch (this.policyState)
    {
      case PolicyState.Resident:
      case PolicyState.TapCount:
      case PolicyState.PrestigeCount:
        this.UnlockPolicy();
        break;
      case PolicyState.Diamond:
        // A diamond cost of zero or below does nothing.
        if (this.policyModel.stateDiamond <= 0L)
          break;
        RootContext.Instance.view.ClearEscapeEvent(true);
        AlertUiView.Instance.SetAlertMessage(AlertPopupType.TwoButtonAlert, LabelUtils.GetLocalTextSet("Policy_UnlockByDiamond", this.policyModel.stateDiamond).text, null, LabelUtils.GetLocalTextSet("Button_Cancel").text, LabelUtils.GetLocalTextSet("Button_Confirm").text, null, new Action(this.UnlockPolicyByDiamond));
        break;
    }
  }

  /// <summary>
  /// The containment check keeps the policy id from being added twice. The re-render then switches
  /// the row to its select button.
  /// </summary>
  private void UnlockPolicy()
  {
    if (!this.CheckIsUnlocked())
      GamePlayContext.Instance.model.unlockedPolicyType.Add(this.policyModel.policyId);
    this.InitPolicyItemInfo();
  }

  private void UnlockPolicyByDiamond()
  {
    // Example: with a cost of 50, a balance of 40 opens the shop offer, while a balance of 60 is
    // charged and leaves 10.
    if (GamePlayContext.Instance.model.diamond.Value < this.policyModel.stateDiamond)
    {
      RootContext.Instance.view.ClearEscapeEvent(true);
      AlertUiView.Instance.SetAlertMessage(AlertPopupType.TwoButtonAlert, LabelUtils.GetLocalTextSet("Alert_DiamondNotEnough").text, null, LabelUtils.LabelFormat(LabelUtils.GetLocalTextSet("Button_Cancel").text), LabelUtils.LabelFormat(LabelUtils.GetLocalTextSet("GiftEvent_GotoStore").text), null, new Action(this.GotoStoreFromPolicyPopup));
    }
    else
    {
      GamePlayContext.Instance.model.diamond.Value -= this.policyModel.stateDiamond;
      this.UnlockPolicy();
    }
  }

  /// <summary>
  /// Registers a callback that reopens the policy list on return from the shop, then closes the
  /// policy popup.
  /// </summary>
  private void GotoStoreFromPolicyPopup()
  {
    GamePlayContext.Instance.uiView.menuShop.Show(true);
    GamePlayContext.Instance.uiView.menuShop.callbackToGiftEvent = new Action(this.ResturnToPolicyPopup);
    PolicyManager.Instance.OnClickCloseButton();
  }

  private void ResturnToPolicyPopup()
  {
    PolicyManager.Instance.OnClickOpenPolicy();
  }

  /// <summary>
  /// Highlights the row when its policy, or 0 for NoPolicy, is the selected one. New-city rows
  /// always keep the default colour.
  /// </summary>
  public void SetBackgroundToSelectState()
  {
    switch (this.policyItemType)
    {
      case PolicyItemType.Policy:
        if (GamePlayContext.Instance.model.selectedPolicyType.Value == this.policyModel.policyId)
        {
          this.SetBGColor(false);
          return;
        }
        break;
      case PolicyItemType.NoPolicy:
        if (GamePlayContext.Instance.model.selectedPolicyType.Value == 0)
        {
          this.SetBGColor(false);
          return;
        }
        break;
    }
    this.SetBGColor(true);
  }

  /// <summary>
  /// true gives white; false gives the highlight colour with RGB 188, 236, 255.
  /// </summary>
  private void SetBGColor(bool _isDefault = true)
  {
    if (_isDefault)
      this.unlockBg.GetComponent<Image>().color = Color.white;
    else
      this.unlockBg.GetComponent<Image>().color = new Color(188f / 255f, 236f / 255f, byte.MaxValue / 255f);
  }

  public bool IsItemUnlocked()
  {
    // Reflects the last InitPolicyItemInfo run, not the live unlocked list.
    return this.isUnlocked;
  }

  public int GetPolicyId()
  {
    // Dereferences policyModel for every item kind, so it needs a model even for rows that were
    // set without one.
    return this.policyModel.policyId;
  }
}
