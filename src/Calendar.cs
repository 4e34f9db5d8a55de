/*
 * Drives a horizontal strip of tap cells that shows where the tap count sits in the tax-revenue
 * cycle, along with scheduled tax payouts, a cap cell and the cells where buildings finish. Init
 * finds the UI parts, loads the prefabs and builds the cells. InitializeBindings then rebuilds the
 * cells from the model and subscribes to tap count and building additions. Each tap moves the
 * selected cell and eases the scroll toward it. When the count reaches a multiple of the cycle
 * length, the end cell is selected, and one second later ResetScroll recycles the finished cells
 * so a new cycle starts at cell 0.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

using UniRx;

public class Calendar : BaseView
{
    /// <summary>
    /// Target size of the strip after each rebuild; cells that ExtendTapItems adds beyond it are
    /// trimmed again in InitializeTapItems.
    /// </summary>
    const int scrollItemCount      = 283;  // 스크롤 가능 한 item 갯수.
    /// <summary>
    /// Cycle length: tap count modulo this value gives the cell index, and the cell at this index
    /// holds the end-of-cycle tax payout.
    /// </summary>
    const int taxRevenueItemIndex  = GameConst.TapCountPerTaxRevenu;
    /// <summary>
    /// Tolerance at which the eased scroll in UpdateScrollOfset counts as arrived and stops.
    /// </summary>
    const float scrollMinRange     = 1e-6f;
    
    // For Scroll 구현.
    static float canvasWidth       = 1335.0f;
    static float itemWidth         = 50.0f;
    /// <summary>
    /// When the selection moves, the cell this many places behind is hidden and the cell
    /// paddingOffset - 1 places ahead is shown.
    /// </summary>
    static int paddingOffset       = 7;     // 표시할 item의 index 거리.
    static float scrollContentWidth = (scrollItemCount * itemWidth) - canvasWidth / 2.0f + itemWidth / 2.0f;
    static float stepScrollOffset  = itemWidth / scrollContentWidth;
    
    /// <summary>
    /// Each subscription is disposed before it is replaced, so repeated InitializeBindings calls do
    /// not stack handlers.
    /// </summary>
    IDisposable tapObservable;
    
    
    /// <summary>
    /// The first CalendarPaddingItemCount children, captured in ResetScroll; SelectCurrentItem
    /// hides and drops one each time it selects an index above 0.
    /// </summary>
    List<TapItem> previousCycleItems = new List<TapItem>();
    
    Transform           itemsRoot;    
    /// <summary>
    /// Not a mirror of itemsRoot's children: CreateTapItems leaves the first
    /// CalendarPaddingItemCount children out, and ResetScroll fills the list starting at child
    /// paddingOffset - 1.
    /// </summary>
    List<TapItem>       tapItems = new List<TapItem>();
    ScrollRect          scrollRect;
    /// <summary>
    /// -1 means no cell is highlighted; scheduling uses this index as the origin for relative
    /// building times.
    /// </summary>
    int                 currentItemIndex = -1;
    
    
    GameObject          tapItemRC;
    
    GameObject          taxRevenueGoldRC;     // 세금 item 리소스 로드.
    GameObject          maxTapRC;             // 10,000 으로 끊기는 아이템.
    GameObject          secretIconRC;         // 갸챠로 나오는 특전 아이템.
   
    GameObject          taxRevenueMarker;     // 현재 위치를 표시하며, 오른쪽에 고정되어 있는 마커. Scroll의 Parents 안에 없음.
    Text                taxRevenueRemainCount;           

    // 현재 위치를 표시하는 테두리 아래에 있는 동전아이콘.
    CalendarTaxRevenueIconHandler           taxRevenueIconHandler;

    Vector3             initialScrollOffset;
    IDisposable         scrollObservable;
    IDisposable         buildingsObservable;

    /// <summary>
    /// While this is non-null, SelectCurrentItem records the new index but skips the highlight and
    /// show/hide work.
    /// </summary>
    Coroutine           resetScrollCoroutine;

    #region Initialize
    /// <summary>
    /// Must run before InitializeBindings, which relies on itemsRoot, scrollRect and the prefabs
    /// set here; each prefab is loaded only while its field is still null.
    /// </summary>
    public override void Init()
    {            
        itemsRoot       =  transform.FindChild("Panel/Clipping/Scroll/Items");
        scrollRect      = transform.FindChild("Panel/Clipping/Scroll").GetComponent<ScrollRect>();
        taxRevenueMarker = transform.FindChild("CalendarRevenueMarker").gameObject;
        taxRevenueRemainCount= taxRevenueMarker.transform.FindChild("Text").GetComponent<Text>();
        taxRevenueIconHandler= taxRevenueMarker.GetComponent<CalendarTaxRevenueIconHandler>();

        if( tapItemRC == null )
            tapItemRC = Resources.Load("UI/TapItem") as GameObject ;
        
        if( taxRevenueGoldRC == null )
            taxRevenueGoldRC = Resources.Load("UI/CalendarTaxRevenueGold") as GameObject;
        
        if( maxTapRC == null )
            maxTapRC = Resources.Load("UI/CalendarMaxTap") as GameObject;
        
        if( secretIconRC == null )
            secretIconRC = Resources.Load("UI/CalendarBuildingSecret") as GameObject;
        
        CreateTapItems();
        initialScrollOffset = itemsRoot.position;
    }
    /// <summary>
    /// Order matters: any running scroll animation is stopped, the cells are rebuilt from the
    /// current count, and only then are the tap and building handlers subscribed.
    /// </summary>
    public void InitializeBindings()
    {
        ClearScrollObservable();

        InitializeTapItems();
        var model = GamePlayContext.Instance.model;
        if (tapObservable != null) { tapObservable.Dispose(); tapObservable = null; }
        // AddTo(this) also ends the subscription when this view's GameObject is destroyed.
        tapObservable = model.tapCount.AsObservable().Subscribe(_tapCount => OnTap(_tapCount)).AddTo(this);
        InitializeBuildingsObserver(model);
    }

    // 세일 시작을 알리는 노티피케이션.
    public void NotifySaleStart()
    {
        for (int _i = 0; _i < tapItems.Count; _i++)
        {
            tapItems[_i].StartSaleAnimation(_i);
        }
    }

    // 세일 종료를 알려 주는 노티피케이션.
    public void NotifySaleExit()
    {
        for (int _i = 0; _i < tapItems.Count; _i++)
        {
            tapItems[_i].ExitSaleAnimation();
        }
    }

    private void InitializeBuildingsObserver(GamePlayModel model)
    {
        if (buildingsObservable != null) { buildingsObservable.Dispose(); buildingsObservable = null; }
        // A newly added building's time counts from the selected cell; for example, with
        // currentItemIndex 10 and time 5 its icon goes on cell 15.
        buildingsObservable = GamePlayContext.Instance.service.tapBuildingAdditionObserver.Subscribe(_buildingObject =>
        {
            SetScheduleOfBuildingConstructing(currentItemIndex + _buildingObject.time, _buildingObject);
        }).AddTo(this);
    }
    #endregion

    #region Private Methods

    /// <summary>
    ///    지정된 갯수 만큼 TapItems을 증가시킴.
    /// </summary>
    private void ExtendTapItems(int _count)
    {       
        // New cells are appended after every existing child and list entry, and each starts Empty.
        for (int _i = 0; _i < _count; _i++)
        {
            TapItem _tapItem = CreateTapItem();
            _tapItem.SetType(TapItem.ItemType.Empty);
            tapItems.Add(_tapItem);
        }
    }

    /// <summary>
    ///    현재 시점을 기준으로 세우고 있는 건물의 일정을 가져옴.
    /// </summary>
    private void FetchBuildingConstructingToSchedule(int _currentTapCount)
    {
        // Only buildings still under construction are scheduled; the list is walked from the end.
        List<BuildingObject> _buildings = GamePlayContext.Instance.model.buildings;
        for (int _i = _buildings.Count - 1; _i >= 0; _i--)
        {
            BuildingObject _building = _buildings[_i];
            if (_building.state != BuildingState.Building)
                continue;

            // Remaining taps to completion; age is truncated, so time 30 with age 12.7 gives 18,
            // placed 18 cells after the current position.
            int _constructCycle = _building.time - (int)_building.age;
            SetScheduleOfBuildingConstructing(_constructCycle + _currentTapCount, _building);
        }
    }

    // 인덱스 위치의 달력에 이벤트 셋팅.
    private void SetScheduleOfBuildingConstructing(int _index, BuildingObject _buildingObject)
    {
        // 현재 Index 기준.
        int _originalIndex = currentItemIndex;
        // Position within the current cycle, used as the origin when nothing is selected yet.
        long _currentTapCount = GamePlayContext.Instance.model.tapCount.Value % taxRevenueItemIndex;

        if (currentItemIndex == -1)
            _originalIndex = (int)_currentTapCount;

        // A cell that already holds content (tax, cap or another building) is never overwritten;
        // the first schedule to claim a cell keeps it.
        if (tapItems.Count > _index && tapItems[_index].content != null )
            return;

        // Cycle start (tapCount minus remainder) plus _index is the absolute tap this cell stands
        // for; nothing is scheduled at or past MaxTapCountToPreStage.
        if( GamePlayContext.Instance.model.tapCount.Value - _currentTapCount + _index >= GameConst.MaxTapCountToPreStage)
        {
            return;
        }
       
        // 최대치를 넘어가는 경우만.
        if (_index >= tapItems.Count)
        {
            // Grows the strip so _index exists; with 283 cells and _index 290, eight cells are
            // added. The scroll is re-aimed because GetScrollOffset divides by the child count,
            // which has just changed.
            ExtendTapItems(_index - tapItems.Count + 1);
            UpdateScrollOfset(_originalIndex);
        }
        
        // 재화가 예약된 item을 가져옴.
        TapItem _tapItem = tapItems[_index];
        
        // Attaches the building icon using the secret-icon prefab; icons at or beyond origin +
        // paddingOffset are hidden right after, because they lie outside the shown range.
        _tapItem.AddCalendarContentBuilding(secretIconRC, _buildingObject, false);

        // 표시 영역 밖에 있는 content는 꺼줌.
        if (_index >= _originalIndex + paddingOffset)
            CalendarUtility.HideContent(_tapItem);
    }
    #region Build Tap Item
    /// <summary>
    /// Types the cell as a scheduled payout and attaches a fresh gold instance.
    /// </summary>
    private void SetScheduleOfTaxRevenueToTapItem(TapItem _tapitem)
    {
        _tapitem.SetType(TapItem.ItemType.ScheduledTaxRevenue);
        GameObject _tapItemContent = GameObject.Instantiate(taxRevenueGoldRC ) as GameObject;
        _tapitem.AddCalendarContent(_tapItemContent);
    }

    /// <summary>
    /// By default this targets the cell at the cycle length, where the current cycle pays out; the
    /// type check stops a second gold icon from being stacked on the same cell.
    /// </summary>
    private void SetScheduleOfTaxRevenue(int _index = taxRevenueItemIndex)
    {
        if (tapItems[_index].itemType != TapItem.ItemType.ScheduledTaxRevenue)
        {
            SetScheduleOfTaxRevenueToTapItem(tapItems[_index]);
        }
    }

    /// <summary>
    /// The cap cell reuses the ScheduledTaxRevenue type, and its existing content is cleared before
    /// the cap marker goes in.
    /// </summary>
    private void SetScheduleOfMaxTap(int _index)
    {
        tapItems[_index].SetType(TapItem.ItemType.ScheduledTaxRevenue);
        var _go = GameObject.Instantiate(maxTapRC) as GameObject;
        tapItems[_index].ClearContent();
        tapItems[_index].AddCalendarContent(_go);
    }
    #endregion

    // TapItem Index 리셋.
    private void InitializeTapItems()
    {
        int _currentTapCount = (int)(GamePlayContext.Instance.model.tapCount.Value % taxRevenueItemIndex);

        // In the first cycle, the padding cells before index 0 have no earlier cycle to show, so
        // they stay Empty.
        bool _isFirstCycle = (GamePlayContext.Instance.model.tapCount.Value < taxRevenueItemIndex); 

        // Walks itemsRoot's children rather than tapItems, so the padding cells are reset as well.
        int _itemCount = Mathf.Min(scrollItemCount, itemsRoot.transform.childCount);
        for (int i = 0; i < _itemCount; i++)
        {
            Transform _child   = itemsRoot.GetChild(i);            
            TapItem   _tapItem = _child.GetComponent<TapItem>();

            _tapItem.ClearContent();

            if (i < GameConst.CalendarPaddingItemCount)
                _tapItem.SetType(_isFirstCycle ? TapItem.ItemType.Empty : TapItem.ItemType.Default);
            else
                _tapItem.SetType(TapItem.ItemType.Default);
            CalendarUtility.ShowContent(_tapItem);
        }
        
        if (!_isFirstCycle)
        {
            SetPreviousTaxRevenue(_currentTapCount);
        }

        // Drops cells that building schedules added beyond scrollItemCount; they are destroyed
        // immediately so the child count is correct before the scroll is computed.
        if (tapItems.Count > scrollItemCount)
        {
            // 지금 시점을 초과해서 증가한 item이 있으면 제거.
            for (int _i = scrollItemCount; _i < tapItems.Count; _i++)
            {
                DestroyImmediate(tapItems[_i].gameObject);
            }
            tapItems.RemoveRange(scrollItemCount, tapItems.Count - scrollItemCount);
        }

        // 만일 캘린더의 하루가 10,000회 이상이라면...
        if (GamePlayContext.Instance.model.tapCount.Value - _currentTapCount + taxRevenueItemIndex > GameConst.MaxTapCountToPreStage)
        {
            // Taps left until the cap. For example, with cycle 100, cap 9,980 and tapCount 9,950,
            // the cycle ends at 10,000 > 9,980, so remain is 30; cells 81 onward become Empty and
            // the cap marker goes on cell 80, which is tap 9,980.
            long _remainCount = GameConst.MaxTapCountToPreStage - GamePlayContext.Instance.model.tapCount.Value;
            for (int _i = (int)_remainCount + 1 + _currentTapCount ; _i < tapItems.Count; _i++)
            {
                tapItems[_i].SetType(TapItem.ItemType.Empty);
            }
            SetScheduleOfMaxTap((int)_remainCount + _currentTapCount);
        }
        else
        {
            SetScheduleOfTaxRevenue();
        }
            
        // Runs after the tax or cap cell is set, so a building that lands on that cell is skipped
        // by the content check.
        FetchBuildingConstructingToSchedule(_currentTapCount);

        // Clears the old highlight and resets the index so SelectCurrentItem does not touch a
        // stale cell.
        if( currentItemIndex != -1 )
        {
            tapItems[currentItemIndex].SetState(false);
            currentItemIndex = -1;
        }

        // Jumps straight to the position on rebuild instead of animating.
        UpdateScrollOfset(_currentTapCount, true);
        SelectCurrentItem(_currentTapCount);
    }

    // 이전에 원을 돌기 이전의 세금 아이콘 셋팅
    private void SetPreviousTaxRevenue(int _currentTapCount)
    {
        // The previous cycle's payout cell is marked only while it is still inside the padding
        // area. For example, if the padding count were 6 and the position 2, child 4 is marked.
        if (_currentTapCount >= GameConst.CalendarPaddingItemCount)
            return;

        int _paddingIndex = GameConst.CalendarPaddingItemCount - _currentTapCount;
        TapItem _lastTaxTapItem =  itemsRoot.GetChild(_paddingIndex).GetComponent<TapItem>();

        SetScheduleOfTaxRevenueToTapItem(_lastTaxTapItem);
    }
    
    /// <summary>
    /// Called one second after a cycle ends. It removes the finished cycle's first
    /// taxRevenueItemIndex children in reverse order, so the remaining indices stay valid, and
    /// keeps them in a pool for reuse.
    /// </summary>
    private void ResetScroll()
    {
        List<GameObject> _tmpObjects = new List<GameObject>();
        for (int i = taxRevenueItemIndex - 1; i >= 0; i--)
        {
            Transform _child = itemsRoot.GetChild(i);
            _child.gameObject.SetActive(false);
            _child.transform.SetParent(null);
            _tmpObjects.Add(_child.gameObject);
        }

        tapItems.Clear();

        // 이전 주기의 6칸을 고정하기위해 이전의 태그아이템 6 칸을 가지고 옴.
        previousCycleItems.Clear();
        for (int _i = 0; _i < GameConst.CalendarPaddingItemCount; _i++)
        {
            previousCycleItems.Add(itemsRoot.GetChild(_i).GetComponent<TapItem>());
        }
        
        // Rebuilds tapItems from child paddingOffset - 1. That first child keeps its type and the
        // rest become Default; only the first cells up to index paddingOffset * 2 show content.
        for (int i = paddingOffset - 1; i < itemsRoot.childCount; i++)
        {
            Transform _child = itemsRoot.GetChild(i);
            TapItem _tapItem = _child.GetComponent<TapItem>();
            if (i != paddingOffset - 1)
            {
                _tapItem.SetType(TapItem.ItemType.Default);
            }

            if( i < paddingOffset * 2 + 1)
                CalendarUtility.ShowContent(_tapItem);
            else
                CalendarUtility.HideContent(_tapItem);

            this.tapItems.Add(_tapItem);
        }

        // The cap check below replaces this count with the taps left before the cap.
        long _remainingEmptySlotCount = scrollItemCount - this.tapItems.Count;  // 남아있는 item의 수.
        bool _hasMaxTapScheduler = false;
        if(GamePlayContext.Instance.model.tapCount.Value + taxRevenueItemIndex > GameConst.MaxTapCountToPreStage)
        {
            _remainingEmptySlotCount = GameConst.MaxTapCountToPreStage - GamePlayContext.Instance.model.tapCount.Value;
            _hasMaxTapScheduler = true;
        }

        int _tapItemCount = this.tapItems.Count;
        // Checked once, so every cell in the new strip can start the sale animation when a sale is
        // active.
        bool _isActiveBuildingConstructDayTime = GiftUiView.Instance.IsBuildingSaleTime();
        int _reusedCount = 0;
        // Tops tapItems up to scrollItemCount, first reusing pooled cells (reset and re-parented
        // at the end) and then creating new ones.
        for (int i = 0; i < scrollItemCount; i++)
        {
            // 제거가 되지 않은 TapItems 
            if (i >= _tapItemCount)
            {
                if (_tmpObjects.Count > _reusedCount)
                {
                    GameObject _reusedItem = _tmpObjects[_reusedCount];
                    _reusedItem.transform.SetParent(itemsRoot);
                    _reusedItem.SetActive(true);
                    TapItem _tapItem = _reusedItem.GetComponent<TapItem>();
                    _tapItem.Reset();
                    this.tapItems.Add(_tapItem);
                    _reusedCount++;
                }
                else
                    this.tapItems.Add(CreateTapItem());
            }

            if (_isActiveBuildingConstructDayTime)
                this.tapItems[i].StartSaleAnimation(i);
        }

        // Pooled cells that were not needed are destroyed.
        for (int _i = _reusedCount; _i < _tmpObjects.Count; _i ++)
        {
            Destroy(_tmpObjects[_i].gameObject);
        }

        if(_hasMaxTapScheduler )
        {
            for (int _i = (int)_remainingEmptySlotCount + 1; _i < tapItems.Count; _i++)
            {
                tapItems[_i].SetType(TapItem.ItemType.Empty);
            }
            SetScheduleOfMaxTap((int)_remainingEmptySlotCount);
        }

        // Cell 0 marks the payout just reached; the next payout is added only when no cap marker
        // ends the strip.
        SetScheduleOfTaxRevenue(0);
        if (!_hasMaxTapScheduler)
            SetScheduleOfTaxRevenue();

        // 待つ間に進んだタップの位置
        int _currentTapCount = (int)(GamePlayContext.Instance.model.tapCount.Value % taxRevenueItemIndex);
        // Set before selecting, so the later SelectCurrentItem call clears and then re-highlights
        // this same cell.
        currentItemIndex = _currentTapCount;

        UpdateScrollOfset(_currentTapCount, true);
        SelectCurrentItem(_currentTapCount);
    }

    #region CreateItems
    /// <summary>
    /// Passing false to SetParent keeps the prefab's local layout; the cell becomes the last child,
    /// and the caller decides whether to add it to tapItems.
    /// </summary>
    private TapItem CreateTapItem()
    {
        GameObject _tapItemHolder = GameObject.Instantiate(tapItemRC) as GameObject;
        _tapItemHolder.transform.SetParent(itemsRoot, false);
        TapItem _tapItem = _tapItemHolder.GetComponent<TapItem>();
        return _tapItem;
    }

    private void CreateTapItems()
    {
        for (int i = 0; i < scrollItemCount;i++ )
        {
            TapItem _tapItem = CreateTapItem();

            if (i < GameConst.CalendarPaddingItemCount)
            {
                _tapItem.SetType(TapItem.ItemType.Empty);
                continue;
            }

            this.tapItems.Add(_tapItem);
        }
    }
    #endregion

    /// <summary>
    /// For example, with cycle 100 and tap 1,234, the position is 34 and the marker shows 66 taps
    /// remaining.
    /// </summary>
    private void OnTap(long _tapCount)
    {
        int _currentTapCount = (int)(_tapCount % taxRevenueItemIndex);

        taxRevenueIconHandler.PlayAnimation();        
        taxRevenueRemainCount.text = (taxRevenueItemIndex - _currentTapCount).ToString();

        taxRevenueMarker.SetActive(_currentTapCount >= 0 && _currentTapCount < taxRevenueItemIndex - 6);
        
        // When the count hits an exact multiple other than 0, the end cell (index
        // taxRevenueItemIndex) is selected instead of 0, and ResetScroll rebuilds the strip one
        // second later.
        if( _tapCount != 0 && _currentTapCount == 0 )   // 재화가 존재하는 item을 활성화 시켜야 함.
        {
            SelectCurrentItem(taxRevenueItemIndex);
            UpdateScrollOfset(taxRevenueItemIndex);

            Observable.Timer(System.TimeSpan.FromSeconds(1d) ).Subscribe(_ =>
            {
                ResetScroll();
            }).AddTo(this);
        }
        else
        {
            SelectCurrentItem(_currentTapCount);
            UpdateScrollOfset(_currentTapCount);
        }
    }

    /// <summary>
    /// Unhighlights the previous index only if it is still in range, because ResetScroll can shrink
    /// or replace the list.
    /// </summary>
    void SelectCurrentItem(int _index)
    {
        int _lastIndex = currentItemIndex;
        currentItemIndex = _index;
        if(_lastIndex != -1 && tapItems.Count > _lastIndex)
            tapItems[_lastIndex].SetState(false);

        // 스크롤 포지션 리셋 코루틴 돌고있으면 return.
        if (resetScrollCoroutine != null)
            return;
        tapItems[_index].SetState(true);

        // Drops one captured cell from the previous cycle on each forward selection, fading the
        // old padding cells out.
        if (previousCycleItems.Count > 0 && _index > 0)
        {
            CalendarUtility.HideContent(previousCycleItems[0]);
            previousCycleItems.RemoveAt(0);
        }

        if (_index - paddingOffset >= 0)
            CalendarUtility.HideContent(tapItems[_index - paddingOffset]);

        if (_index + paddingOffset - 1 < tapItems.Count)
            CalendarUtility.ShowContent(tapItems[_index + paddingOffset - 1]);
    }
    #endregion

    #region For Scroll
    void ClearScrollObservable()
    {
        if (scrollObservable != null)
        {
            scrollObservable.Dispose();
            scrollObservable = null;
        }
    }
    /// <summary>
    /// Returns a normalized position that keeps the cell paddingOffset - 1 places ahead of the
    /// index centered. For example, with 283 children, a 1,335-wide view and 14,150-wide content,
    /// index 100 gives (106.5/283 - 0.0472) / 0.9057 ≈ 0.363, while index 0 comes out negative and
    /// clamps to 0.
    /// </summary>
    public float GetScrollOffset(int index)
    {
        var _scrollView = scrollRect.GetComponent<RectTransform>();

        var _viewWidth      = _scrollView.rect.width;
        var _contentWidth   = scrollRect.content.sizeDelta.x;

        // If the content fits inside the view there is nothing to scroll.
        if (_contentWidth <= _viewWidth)   return 0;
        var _itemCount  = itemsRoot.childCount;

        var _prevOffset       = (index + paddingOffset - 1 + 0.5f) / _itemCount;  
        var _targhetPointOffset = _prevOffset - 0.5f * _viewWidth / _contentWidth;
        
        var _targetOffset = _targhetPointOffset / (1f - _viewWidth / _contentWidth);

        return Mathf.Clamp( _targetOffset, 0f, 1f);
    }

    /// <summary>
    /// Any running scroll animation is cancelled first. The non-immediate path moves halfway to the
    /// target each frame and stops within scrollMinRange.
    /// </summary>
    void UpdateScrollOfset(int _currentTapCount, bool _isImmediate = false)
    {
        float _scrollOffset = GetScrollOffset(_currentTapCount);

        ClearScrollObservable();

        if (_isImmediate)
        {   
            scrollRect.horizontalNormalizedPosition = _scrollOffset;
            return;           
        }

        scrollObservable = Observable.EveryUpdate().Subscribe(_ =>
        {
            scrollRect.horizontalNormalizedPosition = Mathf.Lerp(scrollRect.horizontalNormalizedPosition, _scrollOffset, 0.5f);
            if (scrollRect.horizontalNormalizedPosition >= _scrollOffset - scrollMinRange && scrollRect.horizontalNormalizedPosition <= _scrollOffset + scrollMinRange)
            {
                ClearScrollObservable();
            }
        }).AddTo(this);
    }
    #endregion //For Scroll

    /// <summary>
    /// Disposes both subscriptions and releases the prefab references.
    /// </summary>
    public override void NotifyDestroy()
    {
        if (buildingsObservable != null) buildingsObservable.Dispose();
        ClearScrollObservable();

        maxTapRC     = null;
        secretIconRC = null;
        tapItemRC    = null;
    }
}
