/*
 * Builds the 101 by 101 map of GridHandler cells, sorts them into square rings around the centre,
 * marks road cells, and picks and claims free cells for new buildings. Init should run first
 * because it sets the static centre offset that every cell position is shifted by, loads the
 * background and road list, and stores map colour and road type in player prefs. InitMapGrid then
 * creates all cells, fills the list, index dictionary and ring dictionary, and calls back once
 * rings and roads are done. GetRandomGrid walks the rings outward and lets IsValidityGrid claim
 * cells.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UniRx;
using UnityEngine;

//--------------------------------------------------------
// グリッド基本設計
//--------------------------------------------------------
// １．グリッドを配列で作成する(２次元Vector２配列)グリッドの要素に以下情報を組み込んでおく
//    １．座標位置(Vector2)    
//    ２．自分の入っている位置情報（矩形配列添え字行番号、添え字列番号）
//    ３．使用フラグ（何かが設置されたフラグ、空位置フラグ）
//--------------------------------------------------------
// ２．３×３（中央位置に進入禁止グリッド、外周は進出可能グリッド）
//     　以下の手順で描画させていく（==に進出可能グリッドを自分の周りにおいていく）
//     　　１．中央座標をきめる（画面サイズの３倍の大きをとる）
//     　　２．外周をとる＝＞　外周と同じ、１５こ、（１５個分のＩｔｅｍを追加する）
//--------------------------------------------------------
// ３．建物を設置するための詳細
//     　　グリッドを設置したら、設置する
//     　　配置しようとするとき最初にリストにあるか判定する
//     　　あるなら、次の手順に進む
//     　　　１．（２ｘ２設置）右の上、の横を調べる、なかったら、左、下の同じ要素の配列番号に何か設置されているか、何か設置してあったら、終わり、
//     　　　２．ポイントは、左が基準になて、それにあわせて、ポイントの座標を決める
//     　　　３．設置完了したら、設置された情報を保持・保存する
//--------------------------------------------------------
// ４．工業R２のポイントと、商業R２、住宅R２位置を調整
//--------------------------------------------------------

public class GridManager : BaseView
{

    public const int row = 101; // 行
    public const int col = 101; // 列(かぶらないので１個減らす)
    public const string MapBG = "MapBG";

    private const int roadTypeCount = 2;

    [SerializeField]
    private List<GridHandler> gridListByIndexNo = new List<GridHandler>(); // 最初に作ったグリッド
    private Dictionary<Vector2, GridHandler> _tempGridListByIndexNo = new Dictionary<Vector2, GridHandler>();

    /// <summary>
    /// Maps a ring number to the cells on that ring. Ring 1 is the centre cell alone, and ring n is
    /// the border of the square reaching n minus 1 cells out from the centre.
    /// </summary>
    private Dictionary<int, List<GridHandler>> gridListAtCircleLine = new Dictionary<int, List<GridHandler>>();

    public static Vector2 centerGridIndexNo = Vector2.zero; // 中央点座標 (100 / 2， 100 / 2)
    public static Vector2 centerGridPositionOffset = Vector2.zero;
    public static Vector2 centerGridPosition = Vector2.zero;
    private bool isGridGroupNoByCircleLineFineshed = false;
    private bool isRoadToGridFinished = false;

    // Map
    private Transform mapParent = null;
    private int mapColor = 1;
    private int roadType = 1;

    //------------------------------------------------------
    // public method
    //------------------------------------------------------

    public override void Init()
    {
        // 矩形グリッドオフセットを計算しておく
        centerGridPositionOffset = GridUtility.GetCenterPointOffset(col);
        // With 101 by 101 this gives an offset of (0, 48) and a centre index of (50, 50). The
        // offset must be set before any cell is created, because GetGridPositionByGridIndex
        // subtracts it.
        centerGridIndexNo = GridUtility.GetCenterGridIndexNo(row, col);

        if (mapParent == null)
        {
            mapParent = transform.parent.FindChild("_Game/_Map");
        }
        
        // Saved values replace the field defaults of 1, and the load calls below use them. The
        // debug settings in GridUtility can still override them.
        GetLoadMapState();

        GridUtility.LoadMap(mapParent, mapColor, roadType);
        GridUtility.LoadRoadPosition(mapColor, roadType);

        SaveLoadMapState();
    }

    public void LoadNextRoadMap()
    {
        // Cycles 1, 2, 1: with roadType 2, the value 3 is above roadTypeCount, so it wraps to 1.
        // Only the background and road point list are reloaded here; cells get road flags in
        // SetRoadToGrid, which this method does not call.
        roadType = (roadType + 1 > roadTypeCount) ? 1 : roadType + 1;
        GridUtility.LoadMap(mapParent, mapColor, roadType);
        GridUtility.LoadRoadPosition(mapColor, roadType);

        SaveLoadMapState();
    }

    private void GetLoadMapState()
    {
        mapColor = PlayerPrefsUtils.GetIntFromPlayerPrefs("MapColor", 1);
        roadType = PlayerPrefsUtils.GetIntFromPlayerPrefs("RoadType", 1);
    }

    private void SaveLoadMapState()
    {
        PlayerPrefsUtils.SetIntToPlayerPrefs("MapColor", mapColor);
        PlayerPrefsUtils.SetIntToPlayerPrefs("RoadType", roadType);
    }

    public override void NotifyDestroy()
    {
        ClearGridDirctionary();
        base.NotifyDestroy();
    }

    /// <summary>
    /// グリッドの作成
    /// </summary>
    public void InitMapGrid(Action _callback)
    {
        // The flags and collections are reset first because the dictionaries are filled with Add,
        // which throws on a key already present, and the wait loop relies on both flags starting
        // false.
        isGridGroupNoByCircleLineFineshed = false;
        isRoadToGridFinished = false;
        ClearGridDirctionary();
        StartCoroutine(InitGrassToMapStart(_callback));
    }

    /// <summary>
    /// グリッドを作成する
    /// </summary>
    private IEnumerator InitGrassToMapStart(Action _callback)
    {
        Debug.Log(string.Format("{0} >> {1} >> {2} >> {3}", 
            "InitGrassToMapStart ", 
            DateTime.Now, 
            this.GetType().FullName, 
            System.Reflection.MethodBase.GetCurrentMethod().Name
        ));

        // グリッド情報を返す
        for (int k = 0; k < row; k++)
        {
            for (int j = 0; j < col; j++)
            {
                GridHandler _gridHandler = GridUtility.CreateGrassToMap(k, j);

                // 登録しておく
                gridListByIndexNo.Add(_gridHandler);
                _tempGridListByIndexNo.Add(_gridHandler.GetGridIndexNo(), _gridHandler);
            }
        }

        // Rings are built before roads, and each yield waits for its coroutine to end. Ring
        // building needs the cells registered above, since GetPeripheryGrids finds cells through
        // GetGridByIndexNo.
        yield return StartCoroutine("SetGridGroupNoByCircleLine");
        yield return StartCoroutine("SetRoadToGrid");

        var isGridInitFinished = false;
        // Both flags are already set once the coroutines above have finished, so the callback
        // normally runs on the first pass; the loop only keeps waiting otherwise.
        while (isGridInitFinished == false)
        {
            if (isGridGroupNoByCircleLineFineshed && isRoadToGridFinished)
            {
                Debug.Log(string.Format("{0} >> {1} >> {2} >> {3}",
                    "InitGrassToMapEnd", 
                    DateTime.Now, 
                    this.GetType().FullName, 
                    System.Reflection.MethodBase.GetCurrentMethod().Name
                ));

                isGridInitFinished = true;
                if (_callback != null)
                {
                    _callback();
                }
            }

            yield return null;
        }
    }

    public List<GridHandler> GetGridList()
    {
        return gridListByIndexNo;
    }

    public IEnumerator SetGridGroupNoByCircleLine()
    {
        // FloorToInt(100 / 2f) gives 50 rings, numbered 1 to 50. Ring 50 reaches indices 1 and 99,
        // so rows and columns 0 and 100 belong to no ring.
        for (int i = 0; i < Mathf.FloorToInt((row - 1) / 2f); i++)
        {
            var tempGridList = GridUtility.GetPeripheryGrids(centerGridIndexNo, i + 1, i + 1);

            for (int j = 0; j < tempGridList.Count; j++)
            {
                tempGridList[j].SetGridGroupId(i + 1);
            }

            gridListAtCircleLine.Add(i + 1, tempGridList);
        }

        yield return null;
        isGridGroupNoByCircleLineFineshed = true;
    }

    public IEnumerator SetRoadToGrid()
    {
        var countRoadPosition = MST_BuildingConst.Instance.roadPointList.Count;
        for (int i = 0; i < countRoadPosition; i++)
        {
            // Road points that are not cell indices on this map are skipped. Each match is marked
            // used as well as road, so building placement passes over it.
            if (_tempGridListByIndexNo.ContainsKey(MST_BuildingConst.Instance.roadPointList[i]))
            {
                _tempGridListByIndexNo[MST_BuildingConst.Instance.roadPointList[i]].PossessGrid();
                // 道情報をセットする
                _tempGridListByIndexNo[MST_BuildingConst.Instance.roadPointList[i]].SetToRoad();
            }
        }

        yield return null;
        isRoadToGridFinished = true;
    }

    /// <summary>
    /// 左から上に歩きながらグリッドノードを探索する全体の１２分２の分の個数にまとめる
    /// </summary>
    [MethodImplAttribute(MethodImplOptions.Synchronized)]
    public GridHandler GetRandomGrid(BuildingModel _buildingModel)
    {
        // Synchronized holds a lock on this instance for the whole call, so two calls of this
        // method do not run at once. A returned grid is already claimed, because IsValidityGrid
        // possesses the cells when it succeeds. Null means every ring was skipped or had no place
        // that fit.
        GridHandler _randomGrid = null;

        // 50のグループ分ループを回す
        for (int i = 0; i < Mathf.FloorToInt((row - 1) / 2f); i++)
        {
            // Gridグループ1に繰り返して探索する
            var tempGrids = GetGridListAtCircleByGroupId(i + 1);
            if (tempGrids == null)
            {
                continue;
            }
            // 合わないグリッドを外すのは探索用の写し(リングには残す)
            tempGrids = new List<GridHandler>(tempGrids);

            // Random.Range with ints excludes the top, so this is 0 to 999 and probability % 100
            // is 0 to 99.
            var probability = UnityEngine.Random.Range(0, 1000);
            // デフォルト集中率70%
            var concentrationRate = GameConst.RateToStayInGridLine;
            if (GamePlayContext.Instance.model.selectedPolicyType.Value > 0)
            {
                // 選択した開拓方針から集中率を取る
                var policy = MST_PolicyConst.Instance.GetSelectedPolicyModel(GamePlayContext.Instance.model.selectedPolicyType.Value);
                concentrationRate = policy.concentrateRate;
            }

            // A ring is skipped when the roll is above the rate. With a rate of 70, rolls 71 to 99
            // skip it, so the ring is searched 71 times in 100.
            if (probability % 100 > concentrationRate)
            {
                continue;
            }
            else
            {
                for (int j = 0; j < tempGrids.Count; j++)
                {
                    var emptyGrid = GridUtility.GetRandomEmptyGrid(tempGrids);
                    if (emptyGrid == null)
                    {
                        tempGrids.Remove(emptyGrid);
                        continue;
                    }

                    // IsValidityGrid both tests and claims, so the map changes whenever this check
                    // passes.
                    if(IsValidityGrid(emptyGrid, _buildingModel) == false)
                    {
                        tempGrids.Remove(emptyGrid);
                        continue;
                    }

                    _randomGrid = emptyGrid;
                    return _randomGrid;
                }
            }
        }
        return null;
    }

    public bool IsValidityGrid(GridHandler _grid, BuildingModel _buildingModel)
    {
        // 占領数
        var massCount = _buildingModel.mass;

        if (massCount == 1)
        {
            _grid.PossessGrid();
            _grid.SetUnderPointFlag(true);
            _grid.SetUnderGridIndexNo(_grid.GetGridIndexNo());
            _grid.SetUnderGridPosition(_grid.GetGridPosition());
            return true;
        }

        Vector2 _gridIndexNo = _grid.GetGridIndexNo();
        // Directions are tried in the order Up, Right, Down, Left, and the first whose whole mass
        // by mass block is free and on the map wins. A list is null on any blocked cell. A mass of
        // 0 or less gives an empty list, so all four fail and false is returned.
        var _possessionGridList = GridUtility.GetMultiGridList_UP(_gridIndexNo, massCount);
        if (_possessionGridList != null && _possessionGridList.Count > 0)
        {
            SetPossessionGrids(_possessionGridList, _grid, BuildingDirection.Up, massCount);
            return true;
        }

        _possessionGridList = GridUtility.GetMultiGridList_RIGHT(_gridIndexNo, massCount);
        if (_possessionGridList != null && _possessionGridList.Count > 0)
        {
            SetPossessionGrids(_possessionGridList, _grid, BuildingDirection.Right, massCount);
            return true;
        }

        _possessionGridList = GridUtility.GetMultiGridList_DOWN(_gridIndexNo, massCount);
        if (_possessionGridList != null && _possessionGridList.Count > 0)
        {
            SetPossessionGrids(_possessionGridList, _grid, BuildingDirection.Down, massCount);
            return true;
        }

        _possessionGridList = GridUtility.GetMultiGridList_LEFT(_gridIndexNo, massCount);

        if (_possessionGridList != null && _possessionGridList.Count > 0)
        {
            SetPossessionGrids(_possessionGridList, _grid, BuildingDirection.Left, massCount);
            return true;
        }

        return false;
    }

    public void SetPossessionGrids(List<GridHandler> _possessionGrids, GridHandler _selectedGrid, BuildingDirection _buildingDirection, int _massCount)
    {
        var _cnt = _possessionGrids.Count;

        // The under point is the block cell with the smallest row and column. For mass 2 at (10,
        // 10) facing Right, the block is rows 10 to 11 and columns 9 to 10, so the under point is
        // (10, 9).
        var underPoint = GridUtility.GetMuiltiMassBuildingUnderPoint(_selectedGrid, _buildingDirection, _massCount);

        for (int i = 0; i < _cnt; i++)
        {
            GridHandler _grid = _possessionGrids[i];

            _grid.PossessGrid();

            if (_grid.GetGridIndexNo() == underPoint)
            {
                _grid.SetUnderPointFlag(true);
            }
            else
            {
                _grid.SetUnderPointFlag(false);
            }

            // Every cell stores the same under index and position, which is how
            // GridUtility.ReleaseGrid later finds all cells of one building.
            _grid.SetUnderGridIndexNo(underPoint);
            _grid.SetUnderGridPosition(GridUtility.GetGridPositionByGridIndex((int)underPoint.x, (int)underPoint.y));
        }
    }

    public Dictionary<Vector2, GridHandler> GetGridDictionary()
    {
        return _tempGridListByIndexNo;
    }

    /// <summary>
    /// 日週を探索するため、指定の輪を返すものにする
    /// </summary>
    public List<GridHandler> GetGridListAtCircleByGroupId(int _groupId)
    {
        // Returns null for a ring number that was never built, such as 0 or 51, or for any ring
        // after the collections are cleared.
        if (!gridListAtCircleLine.ContainsKey(_groupId))
        {
            return null;
        }

        return gridListAtCircleLine[_groupId];
    }

    private void ClearGridDirctionary()
    {
        if (gridListByIndexNo != null)
        {
            gridListByIndexNo.Clear();
        }

        if (_tempGridListByIndexNo != null)
        {
            _tempGridListByIndexNo.Clear();
        }

        if (gridListAtCircleLine != null)
        {
            gridListAtCircleLine.Clear();
        }
    }
}
