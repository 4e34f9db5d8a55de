/*
 * Fills one building-list entry from a Building and the master data, and handles its reserve
 * button. Init looks up the child UI elements by path once. SetBindings calls Init and then writes
 * the name, population, costs, icon, unlock condition and new badge, and rebinds the button. A
 * click checks diamonds, discounted gold and the reservation count in that order and shows an
 * alert for the first check that fails. If all checks pass, it opens a confirm popup whose action
 * passes the building id to the callback given in SetBindings. SetLocked and SetPickupVisible only
 * work after Init has filled the references.
 */
using System;
using System.Numerics;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class BuildingMenuItemBaseHandler : BaseView
{
    protected Text costTitleText; //「建設費」
	protected Text costValueText; // (建設費の金額)
    protected Text titleText; // (施設名)

	protected Text unlockConditionTitleText; // 「解放条件」
	protected Text unlockConditionValueText; // (解放条件)

	protected Text increasePopulationTitleText; // 「人口」
	protected Text increasePopulationValueText; // (人数)

    protected GameObject newlyBadge; // (ニュー)バッジ

    protected GameObject radioUpIcon;

    protected GameObject reserveButton; // 確保ボタン
    protected Text reserveButtonText; // 「確保」

    protected GameObject lockedImage; // ロック
	protected Text lockedImageText; // (ロック)

	protected Text diamondReserveCostText; // (確保を必要とするダイヤモンドの数)

    protected Image iconImage; // (施設アイコン)

	/// <summary>
	/// Assigned from Panel/PickUpIcon in Init and shown or hidden only by SetPickupVisible.
	/// </summary>
	protected GameObject ratioUpIcon;//レアリティを表すの青背景

	protected Building building; // 選択されているビル

    protected bool isInitialized = false; // 初期化されているかどうか

	protected int unlockRequiredTapCount; // （建物の解放に必要なTap数）

    /// <summary>
    /// Replaced on every SetBindings call and invoked with the bound building's id once the reserve
    /// confirmation is accepted.
    /// </summary>
    protected System.Action<int> addReservedBuildingCallback; // 建物の確保完了時のコールバック

    /// <summary>
    /// 初期化.
    /// </summary>
    public override void Init()
	{
        // Makes Init idempotent, so SetBindings can call it on every bind without repeating the
        // transform lookups.
        if (isInitialized) return ;

        // Paths are relative to this item; if a child is missing, FindChild returns null and the
        // chained GetComponent throws.
        costTitleText = transform.FindChild("Panel/CostText").GetComponent<Text> ();
        costValueText = transform.FindChild("Panel/CostSet/CostValue").GetComponent<Text> ();

        // This is a child of the reserve button, so it is hidden together with the button when the
        // entry is locked.
        diamondReserveCostText = transform.FindChild("Panel/BuildNextButton/DiamondAmount").GetComponent<Text> ();

        titleText = transform.FindChild("Panel/Title").GetComponent<Text> ();

        // 解除条件
        unlockConditionTitleText = transform.FindChild("Panel/UnlockText").GetComponent<Text> ();
        unlockConditionValueText = transform.FindChild("Panel/UnlockValue").GetComponent<Text> ();

        increasePopulationTitleText = transform.FindChild("Panel/PopulationText").GetComponent<Text> ();
        increasePopulationValueText = transform.FindChild("Panel/PopulationValue").GetComponent<Text> ();

        // ボタン
        reserveButton = transform.FindChild("Panel/BuildNextButton").gameObject;
        reserveButtonText = transform.FindChild("Panel/BuildNextButton/Title").GetComponent<Text> ();

        // ロック
        lockedImage = transform.FindChild("Panel/BuildNextLock").gameObject;
        lockedImageText = transform.FindChild("Panel/BuildNextLock/Title").GetComponent<Text> ();

        iconImage = transform.FindChild("Panel/Icon").GetComponent<Image> ();
        // The badge also sits under the reserve button, so a locked entry never shows it.
        newlyBadge = transform.FindChild("Panel/BuildNextButton/BadgeIcon").gameObject;

        ratioUpIcon = transform.FindChild("Panel/PickUpIcon").gameObject;

        // Set only after every lookup succeeds, so a failed lookup leaves Init to be retried on
        // the next bind.
        isInitialized = true;
	}

    /// <summary>
    /// データバインド.
    /// </summary>
    /// <param name="_item">_item.</param>
    /// <param name="_addReservedBuildingCallback">_addReservedBuildingCallback.</param>
    public virtual void SetBindings(Tuple<Building, BuildingMenuItemUtility.BuildingItemType> _item, System.Action<int> _addReservedBuildingCallback)
	{
        addReservedBuildingCallback = _addReservedBuildingCallback;
		GamePlayModel model = GamePlayContext.Instance.model;

		Init ();

        // データ
		building = _item.Item1;
		// A null result means the building has no tap or population rule, which sends the unlock
		// text to the gift-event fallback below.
		PupulationUnlockBuildingModel unlockData = SingletonScriptableObject<MST_ResidentConst>.Instance.GetPupulationUnlockBuildingData(building.buildingId);

		// 施設名
        titleText.text = SingletonScriptableObject<MST_BuildingConst>.Instance.GetBuildingName(building.buildingId);

		// 「人口」
		increasePopulationTitleText.text = LabelUtils.GetLocalTextSet("BuildingList_IncreasePopulationTitle").text;

        // The "#,0" format groups thousands, for example 12345 becomes "12,345" and 0 stays "0".
        increasePopulationValueText.text = building.residentCount.ToString("#,0");

		// 確保に必要なダイヤの数
        diamondReserveCostText.text = _item.Item1.reserveDiamondCost.ToString ("#,0");

		// 「建設費」
        costTitleText.text = LabelUtils.GetLocalTextSet ("BuildingList_CostTitle").text;

        // 建設費
		costValueText.text = LabelUtils.GetGoldDigitFormat (building.cost);

		// アイコン画像
        Sprite iconImageReference = Resources.Load<Sprite> (BuildingMenuItemUtility.GetBuildingIconImageResourcePath (_item.Item1.buildingId));
        // The image keeps its own reference to the sprite, so clearing the local and calling
        // UnloadUnusedAssets can free previously shown icons but not this one.
        iconImage.sprite = iconImageReference;
        iconImageReference = null;
        Resources.UnloadUnusedAssets ();

		// 解除条件
		unlockConditionTitleText.text = LabelUtils.GetLocalTextSet("BuildingList_ReleaseConditionTitle").text;
        // A population of 0 selects the tap-count text, for example tapCount 1500 gives the tap
        // template filled with "1,500"; any other population, such as 300, fills the people
        // template with "300".
        if (unlockData != null) // タップによる解除条件
        {
            // (解放条件)
            unlockConditionValueText.text = (unlockData.population == 0) ?
                LabelUtils.LabelFormat ( LabelUtils.GetLocalTextSet ("BuildingList_ReleaseConditionTapExtension").text, unlockData.tapCount.ToString ("#,0"))
            :
                LabelUtils.LabelFormat ( LabelUtils.GetLocalTextSet ("BuildingList_ReleaseConditionPeapleExtension").text, unlockData.population.ToString ("#,0"));
        }
        else // ギフトとかによる解除
        {
            // Used only when there is no population unlock entry; its residentCount is shown with
            // the same people template.
            GiftEventModel giftEventData = SingletonScriptableObject<MST_GiftEventConst>.Instance.GetGiftEventData (building.buildingId);

            // (解放条件)
            if (giftEventData != null)
            {
                unlockConditionValueText.text = LabelUtils.LabelFormat(LabelUtils.GetLocalTextSet ("BuildingList_ReleaseConditionPeapleExtension").text, giftEventData.residentCount.ToString("#,0"));
            }
            // 解放条件なし
            else
            {
                // Reached when neither master table has an entry for this building id.
                unlockConditionValueText.text = LabelUtils.GetLocalTextSet("BuildingList_NoHaveReleaseCondition").text;
            }
        }

        // 施設ニューフラグ
        bool? hasNewlyUnlockedBuilding = GamePlayContext.Instance.model.GetNewlyUnlockedBuildingIdsKeyValue(_item.Item1.buildingId);
        // A missing key (null) and an explicit false both hide the badge.
        newlyBadge.SetActive(hasNewlyUnlockedBuilding.HasValue && hasNewlyUnlockedBuilding.Value);

        reserveButtonText.text = LabelUtils.GetLocalTextSet("BuildingList_ReservationTitle").text;

        lockedImageText.text = LabelUtils.GetLocalTextSet("BuildingList_LockedTitle").text;

		Button button = reserveButton.GetComponent<Button> ();
        // ボタン
        button.onClick.RemoveAllListeners ();
        // Existing listeners are cleared first because SetBindings may run again on the same item;
        // without this, one click would run the handler once per bind.
        button.onClick.AddListener (OnReserveButtonClicked);
	}

    /// <summary>
    /// 建物を確保押下.
    /// </summary>
    protected virtual void OnReserveButtonClicked()
    {
        // The sound plays before any check, so rejected clicks play it too.
        SoundManager.Instance.PlaySE ("SE_Construct");

        //予約上限は5件までなので6件以上の予約を押さないようにする
        GamePlayModel model = GamePlayContext.Instance.model;

        PupulationUnlockBuildingModel unlockData = SingletonScriptableObject<MST_ResidentConst>.Instance.GetPupulationUnlockBuildingData(building.buildingId);
        System.Numerics.BigInteger gold = GamePlayContext.Instance.model.gold.Value;

        string labelID = null;
        
        //特殊キャンペーンの内容
        int bonusMagnification = GiftUiView.Instance.IsBuildingSaleTime() ? GiftEventConst.BuildingSaleRate : 100;

        //現存する建家に対する解放タップ数
        long tap = GamePlayContext.Instance.model.maxTotalTapCount.Value > GamePlayContext.Instance.model.tapCount.Value ? GamePlayContext.Instance.model.maxTotalTapCount.Value : GamePlayContext.Instance.model.tapCount.Value;

        // Checks run in order and only the first failure sets the label, so lacking diamonds hides
        // any gold or limit problem.
        if (model.diamond.Value < building.reserveDiamondCost)
        {
            labelID = "Alert_DiamondNotEnough";
        }
        else if ((building.cost * bonusMagnification) / 100 > gold)
        {
            labelID = "Alert_GoldNotEnough";
        }
        else if (model.reservedBuildingCount.Value >= GameConst.BuildingReserveMaxCount)
        {
            labelID = "BuildingList_AlertMaxReserve";
        }

        if (labelID != null)
        {
            this.ShowAlertMessage (labelID);
            return;
        }

        // The reservation itself happens only inside the callback, after the player confirms in
        // the popup.
        ShowConfirmMessage(building.buildingId, ()=>{
            addReservedBuildingCallback.Invoke(building.buildingId);
        });
    }

    /// <summary>
    /// A one-button popup with the localized message and a Confirm label; no action is attached, so
    /// closing it does nothing else.
    /// </summary>
    protected virtual void ShowAlertMessage(string _languageId)
    {
        AlertUiView.Instance.SetAlertMessage
        (
            AlertPopupType.OneButtonAlert,
            LabelUtils.GetLocalTextSet(_languageId).text
            , null
            , null
            , LabelUtils.LabelFormat(LabelUtils.GetLocalTextSet("Button_Confirm").text)
            , null
            , null
        );
    }
    /// <summary>
    /// A two-button popup with Cancel and Confirm labels, where the message template is filled with
    /// the building name; the reserve flow passes its reservation action as the last argument.
    /// </summary>
    protected virtual void ShowConfirmMessage(int _buildingId, System.Action _callback)
    {
        AlertUiView.Instance.SetAlertMessage
        (
            AlertPopupType.TwoButtonAlert,
            LabelUtils.LabelFormat(LabelUtils.GetLocalTextSet("BuildingList_ReserveConfirm").text, SingletonScriptableObject<MST_BuildingConst>.Instance.GetBuildingName(_buildingId))
            , null
            , LabelUtils.LabelFormat(LabelUtils.GetLocalTextSet("Button_Cancel").text)
            , LabelUtils.LabelFormat(LabelUtils.GetLocalTextSet("Button_Confirm").text)
            , null
            , _callback
        );
    }

    /// <summary>
    /// 未開放か.
    /// </summary>
    public virtual void SetLocked(bool _isLocked)
	{
        // ボタンの切り変え
        reserveButton.SetActive(!_isLocked);
		// Exactly one of the reserve button and the lock image is visible at any time.
		lockedImage.SetActive (_isLocked);
	}
	public virtual void SetPickupVisible(bool _value){
		ratioUpIcon.SetActive(_value);
	}
}
