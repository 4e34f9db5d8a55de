/*
 * Shows a modal list of achievement rows, one per achievement category, each built from a prefab
 * and given the player's current score, the index of the next unclaimed stage, an icon and a claim
 * callback. Init must run before Show, because Init loads the row prefab, finds the text and panel
 * children and wires the close button. Show pauses game time, clears any old rows, activates the
 * view, builds the rows and scrolls to the top. Hide restarts time and destroys the rows. Each
 * claim callback adds that stage's diamond reward to the model, advances the category's stage
 * counter and refreshes the achievement badge.
 */
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Numerics;

public class UiMenuAchievementView : BaseView
{
	private Button closeButton;
	private Transform itemsRoot;
	/// <summary>
	/// Row prefab, loaded once in Init and instantiated for each row. NotifyDestroy clears it so it
	/// can be unloaded.
	/// </summary>
	private GameObject achievementListItemRC;

    /// <summary>
    /// Icons set in the Inspector; each category's icon is passed to its row.
    /// </summary>
    [SerializeField]
    public Sprite populationCityIcon;
    [SerializeField]
    public Sprite cumulativeGiftCountIcon;
    [SerializeField]
    public Sprite cumulativeBuildingConstructCountIcon;
    [SerializeField]
    public Sprite prestigeCountIcon;
    [SerializeField]
    public Sprite cumulativeGoldCountIcon;
    [SerializeField]
    public Sprite cumulativeTapCountIcon;
    [SerializeField]
    public Sprite cumulativePopulationIcon;

    private Text menuTitle;
    private Text menuMessage;
    private GameObject achievementPanel;
    private GameObject newCityPanel;

    /// <summary>
    /// アイテムボックス取得
    /// </summary>
    /// <returns>アイテムボックス</returns>
    private Transform GetItemsRoot() {
		// Rows are parented under this transform, and Show expects its parent to carry the
		// ScrollRect.
		return this.transform.FindChild ("Panel/Contents/Achievement/Scroll/Items");
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	public override void Init () {
		this.itemsRoot=GetItemsRoot ();
		this.closeButton = this.transform.FindChild ("CloseButton").GetComponent<Button> ();
		// Closing with the button goes through the full Hide path, so the escape handler is
		// cleared and the "SE_No" sound plays.
		this.closeButton.onClick.AddListener (
			() => {
				this.Hide (false);
			}
		);

		// InitItemMenu.
		if (this.achievementListItemRC == null) {
			this.achievementListItemRC = Resources.Load ("Menu/Achievement/AchievementItem") as GameObject;
		}

        this.achievementPanel = this.transform.FindChild("Panel/Contents/Achievement").gameObject;
        this.newCityPanel = this.transform.FindChild("Panel/Contents/NewCity").gameObject;

        this.menuTitle = this.transform.FindChild ("Panel/Text").GetComponent<Text> ();
		this.menuMessage = this.transform.FindChild ("Panel/Message").GetComponent<Text> ();

		// Must come after the lookups above, because it writes into menuTitle and menuMessage.
		this.SetLocalText ();

	}

	private void SetLocalText() {
		LabelUtils.LabelFormat (this.menuTitle, "AchievementMenu_MenuTitle");
		LabelUtils.LabelFormat (this.menuMessage, "AchievementMenu_MenuMessage");
	}

	/// <summary>
	/// 破棄時
	/// </summary>
	public override void NotifyDestroy() {
		base.NotifyDestroy ();

		this.achievementListItemRC = null;
		// With the prefab reference cleared, the unload can release the prefab if nothing else
		// holds it.
		Resources.UnloadUnusedAssets ();
	}


	/// <summary>
	/// 実績一覧表示
	/// </summary>
	public void Show() {
		SoundManager.Instance.PlaySE ("SE_Yes");

		// Game time stays stopped while the list is open; Hide starts it again.
		GamePlayContext.Instance.view.SetTimeScaleState (TimeScaleState.Stop);

		// Old rows are destroyed before new ones are built, so reopening never doubles the list.
		// Unity runs Destroy at the end of the frame, so the old rows still exist briefly beside
		// the new ones.
		this.ClearAchievementList ();

		this.gameObject.SetActive (true);

		this.ListAchievementList ();

		var items = this.GetItemsRoot ();
		var scrollRect = items.transform.parent.GetComponent<ScrollRect> ();
		// For a ScrollRect, a vertical value of 1 means the top, so each opening starts at the
		// first row.
		scrollRect.verticalNormalizedPosition = 1f;

		// The escape/back input now closes this list through CloseAchievementList.
		RootContext.Instance.view.SetEscapeEvent (this.CloseAchievementList);
	}

	/// <summary>
	/// 非表示
	/// </summary>
	public void Hide(bool _isHideAll = false) {
		// With _isHideAll true, the escape handler stays registered and no sound plays, but time
		// still restarts and the rows are still destroyed.
		if (!_isHideAll) {
			RootContext.Instance.view.ClearEscapeEvent ();
			SoundManager.Instance.PlaySE ("SE_No");
		}
		GamePlayContext.Instance.view.SetTimeScaleState (TimeScaleState.Start);
		this.ClearAchievementList ();
		this.gameObject.SetActive (false);
	}

	/// <summary>
	/// Close the achievement list.
	/// </summary>
	private void CloseAchievementList() {
		this.Hide (false);
	}

	/// <summary>
	/// 実績一覧を表示します
	/// </summary>
	private void ListAchievementList() {
		// The order of these calls sets the order of the rows from top to bottom.
		var model = GamePlayContext.Instance.model;
		var parent = this.GetItemsRoot ();
		this.CreatePopulationCityItem (model, parent);
		this.CreatePrestigeCountItem (model, parent);
		this.CreateCumulativePopulationItem (model, parent);
		this.CreateCumulativeTapCountItem (model, parent);
		this.CreateCumulativeGiftCountItem (model, parent);
		this.CreateCumulativeBuildingConstructCountItem (model, parent);
		this.CreateCumulativeGoldCountItem (model, parent);
	}

	private void CreatePopulationCityItem(GamePlayModel _model, Transform _parent) {
		// This category scores the current total resident count, not a counter stored in the
		// model.
		var totalResidentCount = ResidentModelUtils.GetTotalResidentCount ();
		var _list = SingletonScriptableObject<MST_AchievementDataConst>.Instance.GetPopulationCityList ();
		var item = this.CreateAchievementItem (_list, totalResidentCount, _model.achievementStatus.populationCity, this.populationCityIcon, () => {
			// achievementStatus.populationCity is the index of the next unclaimed stage, and the
			// guard pays only while such a stage exists. With 3 stages and a status of 2, it pays
			// _list[2] and the status becomes 3; after that, 2 >= 3 fails and a click does
			// nothing. The status is read when the click happens, but _list is the one captured
			// when the row was built.
			if (_list.Count - 1 >= _model.achievementStatus.populationCity) {
				GamePlayContext.Instance.model.diamond.Value += (_list [_model.achievementStatus.populationCity]).paymentDiamond;
				_model.achievementStatus.populationCity += 1;
				GamePlayContext.Instance.uiView.UpdateAchievementBadge ();
			}
		});
		this.AddItem (item.transform, _parent);
	}

	private void CreateCumulativeGiftCountItem(GamePlayModel _model, Transform _parent) {
		var _list = SingletonScriptableObject<MST_AchievementDataConst>.Instance.GetCumulativeGiftCountList ();
		// Same claim pattern as the population row, applied to the gift counter and its stage
		// index.
		var item = this.CreateAchievementItem (_list, _model.cumulativeGiftCount.Value, _model.achievementStatus.cumulativeGiftCount, this.cumulativeGiftCountIcon, () => {
			if (_list.Count - 1 >= _model.achievementStatus.cumulativeGiftCount) {
				GamePlayContext.Instance.model.diamond.Value += (_list [_model.achievementStatus.cumulativeGiftCount]).paymentDiamond;
				_model.achievementStatus.cumulativeGiftCount += 1;
				GamePlayContext.Instance.uiView.UpdateAchievementBadge ();
			}
		});
		this.AddItem(item.transform, _parent);

	}

	private void CreateCumulativeBuildingConstructCountItem(GamePlayModel _model, Transform _parent) {
		var _list = SingletonScriptableObject<MST_AchievementDataConst>.Instance.GetCumulativeBuildingConstructCountList ();
		var item = this.CreateAchievementItem (_list, _model.cumulativeBuildingConstructCount.Value, _model.achievementStatus.cumulativeBuildingConstructCount, this.cumulativeBuildingConstructCountIcon, () => {
			if (_list.Count - 1 >= _model.achievementStatus.cumulativeBuildingConstructCount) {
				GamePlayContext.Instance.model.diamond.Value += (_list [_model.achievementStatus.cumulativeBuildingConstructCount]).paymentDiamond;
				_model.achievementStatus.cumulativeBuildingConstructCount += 1;
				GamePlayContext.Instance.uiView.UpdateAchievementBadge ();
			}
		});
		this.AddItem(item.transform, _parent);

	}

	private void CreatePrestigeCountItem(GamePlayModel _model, Transform _parent) {
		var _list = SingletonScriptableObject<MST_AchievementDataConst>.Instance.GetPrestigeCountList();
		var item = this.CreateAchievementItem (_list, _model.preStageCount.Value, _model.achievementStatus.prestigeCount, this.prestigeCountIcon, () => {
			if (_list.Count - 1 >= _model.achievementStatus.prestigeCount) {
				GamePlayContext.Instance.model.diamond.Value += (_list [_model.achievementStatus.prestigeCount]).paymentDiamond;
				_model.achievementStatus.prestigeCount += 1;
				GamePlayContext.Instance.uiView.UpdateAchievementBadge ();
			}
		});
		this.AddItem(item.transform, _parent);
	}

	private void CreateCumulativeGoldCountItem(GamePlayModel _model, Transform _parent) {
		var _list = SingletonScriptableObject<MST_AchievementDataConst>.Instance.GetCumulativeGoldCountList();
		// The cumulative gold is a BigInteger, while rows take a long, so values at or above
		// long.MaxValue are clamped. For example, 10^20 becomes long.MaxValue, and smaller values
		// are parsed from their decimal string.
		var cumulativeGoldCount = _model.cumulativeGoldCount.Value >= new BigInteger (long.MaxValue) ?  long.MaxValue : long.Parse(_model.cumulativeGoldCount.Value.ToString());
		var item = this.CreateAchievementItem (_list, cumulativeGoldCount, _model.achievementStatus.cumulativeGoldCount, this.cumulativeGoldCountIcon, () => {
			if (_list.Count - 1 >= _model.achievementStatus.cumulativeGoldCount) {
				GamePlayContext.Instance.model.diamond.Value += (_list [_model.achievementStatus.cumulativeGoldCount]).paymentDiamond;
				_model.achievementStatus.cumulativeGoldCount += 1;
				GamePlayContext.Instance.uiView.UpdateAchievementBadge ();
			}
		});
		this.AddItem(item.transform, _parent);
	}

	private void CreateCumulativeTapCountItem(GamePlayModel _model, Transform _parent) {
		var _list = SingletonScriptableObject<MST_AchievementDataConst>.Instance.GetCumulativeTapCountList();
		var item = this.CreateAchievementItem (_list, _model.cumulativeTapCount.Value, _model.achievementStatus.cumulativeTapCount, this.cumulativeTapCountIcon, () => {
			if (_list.Count - 1 >= _model.achievementStatus.cumulativeTapCount) {
				GamePlayContext.Instance.model.diamond.Value += (_list [_model.achievementStatus.cumulativeTapCount]).paymentDiamond;
				_model.achievementStatus.cumulativeTapCount += 1;
				GamePlayContext.Instance.uiView.UpdateAchievementBadge ();
			}
		});
		this.AddItem(item.transform, _parent);
	}

	private void CreateCumulativePopulationItem(GamePlayModel _model, Transform _parent) {
		var _list = SingletonScriptableObject<MST_AchievementDataConst>.Instance.GetCumulativePopulationList();
		var item = this.CreateAchievementItem (_list, _model.cumulativePopulation.Value, _model.achievementStatus.cumulativePopulation, this.cumulativePopulationIcon, () => {
			if (_list.Count - 1 >= _model.achievementStatus.cumulativePopulation) {
				GamePlayContext.Instance.model.diamond.Value += (_list [_model.achievementStatus.cumulativePopulation]).paymentDiamond;
				_model.achievementStatus.cumulativePopulation += 1;
				GamePlayContext.Instance.uiView.UpdateAchievementBadge ();
			}
		});
		this.AddItem (item.transform, _parent);
	}
		
	/// <summary>
	/// アイテムを追加
	/// </summary>
	private void AddItem(Transform _item, Transform _parent)
	{
		// The row is reparented, then its local position and scale are reset, so every
		// instantiated row sits at the container's origin with unit scale.
		_item.SetParent(_parent);
		_item.localPosition = Vector3.zero;
		_item.localScale = Vector3.one; 
	}

	/// <summary>
	/// The prefab root must carry an AchievementMenuItem, because Setup passes it the stage list,
	/// score, claimed index, icon and claim callback. The row is returned unparented, and the
	/// caller places it with AddItem.
	/// </summary>
	private GameObject CreateAchievementItem(List<AchievementDataModel> _list, long _score, int _currentStatus, Sprite _iconSprite, System.Action _receiveDiamondRequest) {
		GameObject rcItem = null;

		rcItem = Instantiate (this.achievementListItemRC);
		var itemMenu = rcItem.GetComponent<AchievementMenuItem>();
		itemMenu.Setup (_list, _score, _currentStatus, _iconSprite, _receiveDiamondRequest);
		return rcItem;
	}

	/// <summary>
	/// メニューのリセット
	/// </summary>
	private void ClearAchievementList() {
		var items = this.GetItemsRoot ();
		// The loop uses the child count read before it starts. Destroy is deferred, so the
		// children and their indices do not change while the loop runs.
		var childCount = items.childCount;
		for (var i = 0; i < childCount; i++) {
			Destroy (items.GetChild (i).gameObject);
		}
	}
}
