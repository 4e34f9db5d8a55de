/*
 * Shows the building menu: a tabbed list of the selected category's buildings and a row of
 * reserved buildings. Show collects the buildable ids, the pickup policy entries and the reserve
 * rows, then selects tab 1. The tab group's selection callback lists that category through a
 * coroutine, which reuses existing rows and creates any missing ones one per frame behind a
 * loading screen. Tapping an item reserves it through the service and adds a reserve row. Init is
 * guarded by isInitialized, so Awake, Show, Hide and the tab callbacks can all call it safely.
 * Hide restarts time, releases the tabs and destroys the reserve rows.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Numerics;

public class UiMenuBuildingView : BaseView {

    [SerializeField]
    public GameObject nextBuildingIcon;

    /// <summary>
    /// Makes Init run its lookups only once, even though several methods call it.
    /// </summary>
    private bool isInitialized = false;

	private Button closeButton;
	private Transform buildingListItemsRoot;
    private Transform reservedListItemsRoot;

	/// <summary>
	/// Rebuilt on every Show. A building whose id is absent from this list is listed as Locked.
	/// </summary>
	private List<int> buildableIds = new List<int> ();
	private List<BuildingReserveModel> reserveList = new List<BuildingReserveModel> ();

	private BuildingMenuTabGroupHandler tabGroup;
	private ScrollRect scrollRect;

	/// <summary>
	/// A building is flagged as a pickup when its entry's rate is at least
	/// GameConst.PickupBuildingRatethreshold.
	/// </summary>
	private List<PolicyBuildingPickupModel> pickupBuildings;

	/// <summary>
	/// Stays null until the first listing finds it, which is why Hide checks it before use.
	/// </summary>
	private GameObject loadingScreen;

    private void Awake()
    {
        Init();
    }

    public override void Init()
    {
        if (isInitialized)
        {
            return;
        }

        this.buildingListItemsRoot = transform.FindChild("ListBox/Scroll/Items");
        this.reservedListItemsRoot = transform.FindChild("NextBox/NextItems");

        this.scrollRect = transform.FindChild("ListBox/Scroll").GetComponent<ScrollRect>();
        this.tabGroup = transform.FindChild("TabGroup").GetComponent<BuildingMenuTabGroupHandler>();

        // The first callback lists the selected category. The second clears the category's
        // newly-added ids and its tab badge when the tab is unselected.
        this.tabGroup.Setup(
            (_selectedHandler, _selectedId) => this.ListBuildingList(_selectedHandler, _selectedId),
            (_unselectedHandler, _unselectedId) => this.ResetCategory(_unselectedHandler, _unselectedId)
        );

        this.closeButton = transform.FindChild("CloseButton").GetComponent<Button>();
        this.closeButton.onClick.AddListener(() =>
        {
            this.Hide();
        });

        isInitialized = true;
    }

    /// <summary>
    /// 破棄時
    /// </summary>
    public override void NotifyDestroy() {
		base.NotifyDestroy ();
		Resources.UnloadUnusedAssets ();
	}

	/// <summary>
	/// 建築物メニュー表示
	/// </summary>
	public void Show() {
		this.pickupBuildings = SingletonScriptableObject<MST_PolicyConst>.Instance.GetPickupBuildings ();
		this.buildableIds = BuildingModelUtils.GetBuildableIds();
		foreach ( var unlockedBuilding in GamePlayContext.Instance.model.unlockBuildingIds){
			// Adds each unlocked building id that is not already present, so the list keeps no
			// duplicates.
			if (this.buildableIds.Where (_id => _id == unlockedBuilding.Key).Take (1).Count () == 0) {
				this.buildableIds.Add (unlockedBuilding.Key);
			}
		}
		this.Init();
        this.gameObject.SetActive(true);

		this.tabGroup.UpdateBadge ();
		// Every opening starts on tab 1.
		this.tabGroup.Select (1);
		this.InitReserveList ();

		RootContext.Instance.view.SetEscapeEvent (this.CloseBuildingMenu);
		SoundManager.Instance.PlaySE ("SE_Yes");
		GamePlayContext.Instance.view.SetTimeScaleState (TimeScaleState.Stop);
		RootContext.Instance.GoogleAnalyticsLogScreenToPopup(PopupType.ListPopup);
		this.scrollRect.verticalNormalizedPosition = 1f;
	}

	/// <summary>
	/// 建築物メニュー非表示
	/// </summary>
	public void Hide(bool _isHideAll = false) {
		if (!_isHideAll) {
			RootContext.Instance.view.ClearEscapeEvent ();
			SoundManager.Instance.PlaySE ("SE_No");
		}
		GamePlayContext.Instance.view.SetTimeScaleState (TimeScaleState.Start);
		this.gameObject.SetActive(false);
		// 項目を作る途中で閉じた時はローディングも閉じる
		if (this.loadingScreen != null)
			ComponentUtils.SetActiveGameobject (this.loadingScreen, false);
        // Init makes sure tabGroup and reservedListItemsRoot are set before they are used below,
        // even if Hide runs before any Init.
        Init();
		this.tabGroup.Release();
		this.ClearReserveList ();
		Resources.UnloadUnusedAssets ();
	}

	/// <summary>
	/// Closes the building menu.
	/// </summary>
	private void CloseBuildingMenu() {
		this.Hide ();
	}

	/// <summary>
	/// Keeps only the entries of buildingMap in the given category and tags each one Locked or
	/// Unlocked by buildableIds. The result is ordered by that tag, then by residentCount
	/// ascending, then by buildingId descending. For example, among unlocked buildings with
	/// residentCount 5 and 10, the 5 comes first; two with equal counts and ids 3 and 7 come out as
	/// 7, then 3.
	/// </summary>
	private List<Tuple<Building, BuildingMenuItemUtility.BuildingItemType>> GetSortedBuildingList(int _categoryId) {
		var model = GamePlayContext.Instance.model;
		var isLocked = false;
		var tmpBuildingList = new List<Tuple<Building, BuildingMenuItemUtility.BuildingItemType>>(model.buildingMap.Count);
		foreach (var buildingMap in model.buildingMap) {
			if (buildingMap.Value.categoryId != _categoryId) {
				continue;
			}
			var _buildingId = buildingMap.Value.buildingId;
			isLocked = this.buildableIds.Where (_id => _id == _buildingId).Take (1).Count () == 0;
			if (isLocked) {
				tmpBuildingList.Add (Tuple.Create (buildingMap.Value, BuildingMenuItemUtility.BuildingItemType.Locked));
			} else {
				tmpBuildingList.Add (Tuple.Create (buildingMap.Value, BuildingMenuItemUtility.BuildingItemType.Unlocked));
			}
		}
		// sort
		return tmpBuildingList.OrderBy(n => n.Item2).ThenBy(n => n.Item1.residentCount).ThenByDescending(n => n.Item1.buildingId).ToList();
	}

	/// <summary>
	/// A category id of 0 or less skips the service call, and a null handler skips the badge
	/// update, so both defaults make this call do nothing beyond Init.
	/// </summary>
	private void ResetCategory(BuildingMenuTabButtonHandler _handler = null, int _categoryId = 0) {
        this.Init();
        if (_categoryId > 0)
        {
            GamePlayContext.Instance.service.RemoveNewlyBuildingIdsByCategory(_categoryId);
        }

        if (_handler != null)
        {
            _handler.IsNewlyBadgeVisible = false;
        }
    }

	private void ListBuildingList (BuildingMenuTabButtonHandler _handler, int _categoryId) {
        this.Init();
        // The loading screen is looked up again on every listing, under the game context's
        // transform.
        this.loadingScreen = GamePlayContext.Instance.transform.FindChild("Loading").gameObject;
		var buildingItemList = GetSortedBuildingList (_categoryId);
		this.StartCoroutine (this.CreateBuildingMenuItem (buildingItemList));
		this.scrollRect.verticalNormalizedPosition = 1f;
	}

	private IEnumerator CreateBuildingMenuItem(List<Tuple<Building, BuildingMenuItemUtility.BuildingItemType>> _buildingItemList) {
		// Existing rows are reused: rows beyond the needed count are hidden, the first ones are
		// updated in place, and only the shortfall is instantiated.
		var _hierarchyItemCount = this.buildingListItemsRoot.childCount;
		for (var hideIndex = _buildingItemList.Count; hideIndex < _hierarchyItemCount; hideIndex++) {
			this.buildingListItemsRoot.GetChild (hideIndex).gameObject.SetActive (false);
		}
		// The loading screen shows only when new rows must be created. With 5 existing rows and 8
		// buildings, it turns on and 3 rows are created over 3 frames.
		ComponentUtils.SetActiveGameobject (this.loadingScreen, _buildingItemList.Count > _hierarchyItemCount);
		for (var i = 0; i < _buildingItemList.Count; i++) {
			var _item = _buildingItemList [i];
			if (_hierarchyItemCount > i) {
				var _menuItem = this.buildingListItemsRoot.GetChild (i);
				// The locked flag is recomputed from buildableIds, and the pickup flag needs a
				// policy entry for the same building whose rate meets the threshold.
				BuildingMenuItemUtility.UpdateBuildingMenuItem (
					_item, _menuItem, this.buildableIds.Where(_id => _id ==_item.Item1.buildingId).Take(1).Count() == 0,
					this.pickupBuildings.Where(_policyModel => _policyModel.buildingId == _item.Item1.buildingId && _policyModel.rate >= GameConst.PickupBuildingRatethreshold).FirstOrDefault() != null,
					(_buildingId) => this.AddReservedBuilding(_buildingId));
				_menuItem.gameObject.SetActive (true);
			} else {
				BuildingMenuItemUtility.CreateBuildingMenuItem (
					_item, this.buildingListItemsRoot,
					this.buildableIds.Where(_id => _id ==_item.Item1.buildingId).Take(1).Count() == 0,
					this.pickupBuildings.Where(_policyModel => _policyModel.buildingId == _item.Item1.buildingId && _policyModel.rate >= GameConst.PickupBuildingRatethreshold).FirstOrDefault() != null,
					(_buildingId) => this.AddReservedBuilding(_buildingId));
				// Yielding after each creation spreads the instantiation across frames.
				yield return null;
			}
		}
		// One more frame passes before the loading screen is hidden.
		yield return null;
		ComponentUtils.SetActiveGameobject (this.loadingScreen, false);
	}

    /// <summary>
    /// 予約リストに追加
    /// </summary>
    /// <param name="_buildingId"></param>
    protected virtual void AddReservedBuilding(int _buildingId) {
		// Records the reservation in the service first, then appends its row to the reserve list.
		GamePlayContext.Instance.service.AddReservedBuildingIdsFromBuildingList (_buildingId);
		BuildingMenuItemUtility.AddToReserveTransformList (_buildingId, this.reservedListItemsRoot);
	}

    /// <summary>
    /// 予約リストを初期化
    /// </summary>
    private void InitReserveList()
    {
        ClearReserveList();

        // Only entries with reserveType 1 are shown, and their count is written back to the
        // model's reservedBuildingCount.
        this.reserveList = GamePlayContext.Instance.model.reservedBuildingIds.Where(x => x.reserveType == 1).ToList();
        GamePlayContext.Instance.model.reservedBuildingCount.Value = this.reserveList.Count;
        this.reserveList.ForEach(_item =>
        {
            BuildingMenuItemUtility.AddToReserveTransformList(_item.buildingId,reservedListItemsRoot);
        });
    }


    /// <summary>
    /// 予約リストをクリア
    /// </summary>
    private void ClearReserveList() {
		// Destroy is deferred, so childCount does not shrink during the loop and every child is
		// visited.
		for (var i = 0; i < this.reservedListItemsRoot.childCount;i++) {
			Destroy(this.reservedListItemsRoot.GetChild(i).gameObject);
		}
	}

}
