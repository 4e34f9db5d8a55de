/*
 * Static helpers that turn row and column indices into positions on a 45-degree rotated grid, find
 * cells through the active context's grid manager, and build the cell blocks and rings GridManager
 * uses for placement. The GetMultiGridList methods return the block a building would cover, or
 * null if any cell is off the map or used. The under point methods name the block's anchor cell,
 * and ReleaseGrid frees every cell sharing that anchor. Other methods save and restore the
 * occupied state and load the background prefab and road list.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UniRx;
using LitJson;
using System.Text;

public class GridUtility : MonoBehaviour
{
    /// <summary>
    /// The square grid is rotated by 45 degrees.
    /// A column is a direction of up-right in the grids.
    /// A row is a direction of up-left in the grids.
    /// tile 1 width = 0.84 * sqrt(2) 
    /// tile 1 height = 0.48 * sqrt(2) 
    /// </summary>
    public static Vector2 GetCenterPointOffset(int _col)
    {
        // 0.48 times 2 times (col minus 1) over 2 is 0.48 times (col minus 1); with 101 columns
        // the offset is (0, 48).
        var point = new Vector2(0f, 0.48f * 2 * (_col - 1) / 2f);
        return point;
    }

    /// <summary>
    /// 現在表示している画面のホンノ中央付近にあるグリッドの座標を求める
    /// </summary>
    public static Vector2 GetCenterGridIndexNo(int _row, int _col)
    {
        // Integer division already floors, so 101 gives 50 on both axes.
        int _x = Mathf.FloorToInt(_row / 2);
        int _y = Mathf.FloorToInt(_col / 2);

        var _indexNo = new Vector2(_x, _y);

        return _indexNo;
    }

    /// <summary>
    /// Create a square grid which has center point.
    /// Center point is rotated by 45 degrees.
    /// </summary>
    public static GridHandler CreateGrassToMap(int _rowIndex, int _colIndex)
    {
        Vector2 _positionOverTerrain = GetGridPositionByGridIndex(_rowIndex, _colIndex);

        GridHandler _gridHandler = new GridHandler();
        _gridHandler.SetGridPosition(_positionOverTerrain);
        _gridHandler.SetGridIndexNo(_rowIndex, _colIndex);

        return _gridHandler;
    }

    /// <summary>
    /// Returns the position of the grid at the given row and column index.
    /// </summary>
    public static Vector2 GetGridPositionByGridIndex(int _rowIndex, int _colIndex)
    {
        // Moving one column adds (0.84, 0.48), and moving one row adds (-0.84, 0.48). The centre
        // cell (50, 50) gives (0, 48) before the offset, so after subtracting it sits at the
        // origin, while cell (0, 0) lands at (0, -48).
        var vector = new Vector2(0.84f * (_colIndex - _rowIndex), 0.48f * (_colIndex + _rowIndex));

        vector = vector - GridManager.centerGridPositionOffset;

        return vector;
    }

    /// <summary>
    /// 指定Indexのグリッドを返す
    /// </summary>
    public static GridHandler GetGridByIndexNo(Vector2 _indexNo)
    {
        // Outside game play the tutorial context's grid manager is searched instead. In game play
        // a missing index returns null without checking the tutorial.
        if (RootContext.Instance.gameStateMachine.IsGamePlay())
        {
            if (GamePlayContext.Instance.view.gridManager.GetGridDictionary().ContainsKey(_indexNo))
            {
                return GamePlayContext.Instance.view.gridManager.GetGridDictionary()[_indexNo];
            }
        }
        else if (TutorialContext.Instance.view.gridManager.GetGridDictionary().ContainsKey(_indexNo))
        {
            return TutorialContext.Instance.view.gridManager.GetGridDictionary()[_indexNo];
        }

        return null;
    }

    /// <summary>
    /// 指定下位置を探索して、同じポイント(Index)があった場合、そのグリッドを解放する
    /// </summary>
    /// <param name="_targetUnderGridIndex">ポイント番号</param>
    public static void ReleaseGrid(Vector2 _targetUnderGridIndex)
    {
        // All cells of one building share its under index, so this one query finds the whole
        // block. Only the used flag is cleared; the under data stays.
        var grids = GamePlayContext.Instance.view.GetGridList().Where(x => x.GetUnderGridIndexNo() == _targetUnderGridIndex).ToList();
        var _count = grids.Count;

        if (_count == 0)
        {
            return;
        }

        for (int i = 0; i < _count; i++)
        {
            grids[i].ReleaseGrid();
        }
    }

    /// <summary>
    /// あらかじめ占領しているグリッドリストを返す
    /// </summary>
    public static List<GridParameter> GetUsedGridList()
    {
        // Used cells include road cells, which SetRoadToGrid marks as used.
        var usedList = GamePlayContext.Instance.view.GetGridList().Where(x => x.IsUsed()).Select(x => x.GetGridParameter()).ToList();
        return usedList;
    }

    /// <summary>
    /// 配置済みグリッドリストを作成する
    /// </summary>
    public static void SetUsedGridList(List<GridParameter> _usedList)
    {
        _usedList.ForEach(_usedItem =>
        {
            // Entries whose index has no cell are skipped, and the road flag is not restored here.
            var _grid = GetGridByIndexNo(_usedItem.gridModel.gridIndexNo);

            if (_grid != null)
            {
                _grid.SetUnderGridIndexNo(_usedItem.underGridIndexNo);
                _grid.SetUnderGridPosition(_usedItem.underGridPosition);
                _grid.SetUnderPointFlag(_usedItem.isUnderPoint);

                if (_usedItem.isUsed)
                {
                    _grid.PossessGrid();
                }
                else
                {
                    _grid.ReleaseGrid();
                }
            }
        });
    }

    /// <summary>
    /// 外周のグリッドを返す
    /// </summary>
    public static List<GridHandler> GetPeripheryGrids(Vector2 _centerPointIndex, int _row = 1, int _col = 1)
    {
        var _grids = new List<GridHandler>();

        // Covers offsets from -(n minus 1) to n minus 1 on each axis and keeps only the border. An
        // n of 1 gives the single centre cell; an n of 3 gives the 16 cells around a 3 by 3
        // middle.
        var _rowMin = (-_row + 1);
        var _rowMax = (_row - 1);
        var _colMin = (-_col + 1);
        var _colMax = (_col - 1);

        for (int i = _rowMin; i <= _rowMax; i++)
        {
            for (int j = _colMin; j <= _colMax; j++)
            {
                if (i > _rowMin && i < _rowMax && j > _colMin && j < _colMax)
                {
                    continue;
                }

                var _gridHandler = GridUtility.GetGridByIndexNo(_centerPointIndex + new Vector2(i, j));
                // Indices off the map come back as null and are still added, so the list may hold
                // nulls.
                _grids.Add(_gridHandler);
            }
        }

        return _grids;
    }

    public static GridHandler GetRandomEmptyGrid(List<GridHandler> _gridList)
    {
        // Nulls and used cells are filtered out first. Random.Range with ints excludes the upper
        // bound, so every remaining cell can be picked. Returns null when nothing is free.
        var emptyGridlist = _gridList.Where(x => x != null && x.IsUsed() == false).ToList();
        var _count = emptyGridlist.Count;
        if (_count == 0)
        {
            return null;
        }
        var _randomIndex = UnityEngine.Random.Range(0, _count);

        GridHandler _grid = emptyGridlist[_randomIndex];
        return _grid;
    }

    public static List<GridHandler> GetMultiGridList_UP(Vector2 _gridIndexNo, int _massCount)
    {
        var _possessGridList = new List<GridHandler>();

        // Uses row offsets 0 to mass minus 1 and column offsets 0 to mass minus 1 from the chosen
        // cell. The first null, off-map or used cell ends the search with null, and nothing is
        // claimed here.
        for (int i = 0; i < _massCount; i++)
        {
            for (int j = 0; j < _massCount; j++)
            {
                var _grid = GetGridByIndexNo(_gridIndexNo + new Vector2(i, j));

                if (_grid == null || IsValidityMapGrid(_grid.GetGridIndexNo()) == false || _grid.IsUsed())
                {
                    _possessGridList = null;
                    return null;
                }

                _possessGridList.Add(_grid);
            }
        }

        return _possessGridList;
    }

    public static List<GridHandler> GetMultiGridList_RIGHT(Vector2 _gridIndexNo, int _massCount)
    {
        var _possessGridList = new List<GridHandler>();

        for (int i = 0; i < _massCount; i++)
        {
            // Rows go up from the chosen cell and columns go down, so for mass 2 at (10, 10) the
            // block is rows 10 to 11 and columns 9 to 10.
            for (int j = 0; j > -_massCount; j--)
            {
                var _grid = GetGridByIndexNo(_gridIndexNo + new Vector2(i, j));

                if (_grid == null || IsValidityMapGrid(_grid.GetGridIndexNo()) == false || _grid.IsUsed())
                {
                    _possessGridList = null;
                    return null;
                }

                _possessGridList.Add(_grid);
            }
        }

        return _possessGridList;
    }

    public static List<GridHandler> GetMultiGridList_DOWN(Vector2 _gridIndexNo, int _massCount)
    {
        var _possessGridList = new List<GridHandler>();

        // Both rows and columns go down from the chosen cell, so the chosen cell is the block's
        // largest corner.
        for (int i = 0; i > -_massCount; i--)
        {
            for (int j = 0; j > -_massCount; j--)
            {
                var _grid = GetGridByIndexNo(_gridIndexNo + new Vector2(i, j));

                if (_grid == null || IsValidityMapGrid(_grid.GetGridIndexNo()) == false || _grid.IsUsed())
                {
                    _possessGridList = null;
                    return null;
                }

                _possessGridList.Add(_grid);
            }
        }

        return _possessGridList;
    }

    public static List<GridHandler> GetMultiGridList_LEFT(Vector2 _gridIndexNo, int _massCount)
    {
        var _possessGridList = new List<GridHandler>();

        // Rows go down and columns go up from the chosen cell.
        for (int i = 0; i > -_massCount; i--)
        {
            for (int j = 0; j < _massCount; j++)
            {
                var _grid = GetGridByIndexNo(_gridIndexNo + new Vector2(i, j));

                if (_grid == null || IsValidityMapGrid(_grid.GetGridIndexNo()) == false || _grid.IsUsed())
                {
                    _possessGridList = null;
                    return null;
                }

                _possessGridList.Add(_grid);
            }
        }

        return _possessGridList;
    }

    public static bool IsValidityMapGrid(Vector2 _gridIndexNo)
    {
        // Valid indices are 0 to 100 inclusive on both axes, matching the cells GridManager
        // creates.
        if (_gridIndexNo.x < GridManager.row && _gridIndexNo.x >= 0 &&
            _gridIndexNo.y < GridManager.col && _gridIndexNo.y >= 0)
        {
            return true;
        }

        return false;
    }

    public static void ResetMapGrids()
    {
        var _gridCount = GamePlayContext.Instance.view.GetGridList().Count;
        for (int i = 0; i < _gridCount; i++)
        {
            // Clears the used and under-point flags on every cell in the game-play list; road
            // flags stay set.
            GamePlayContext.Instance.view.GetGridList()[i].ResetGridParameter();
        }
    }

    public static List<GridHandler> GetAroundGridList_UP(Vector2 _gridIndexNo, int _massCount)
    {
        var aroundGridList = new List<GridHandler>();

        // Scans the (mass plus 1) square of non-negative offsets and keeps only offset mass on
        // either axis, which is the row and column just past a mass by mass block. For mass 2 this
        // is (0, 2), (1, 2), (2, 0), (2, 1) and (2, 2), 2 times mass plus 1 cells in all.
        for (int i = 0; i < _massCount + 1; i++)
        {
            for (int j = 0; j < _massCount + 1; j++)
            {
                // 外周だけを繰り返すため
                if (!(i > _massCount - 1 || j > _massCount - 1))
                {
                    continue;
                }

                GridHandler _grid = GetGridByIndexNo(_gridIndexNo + new Vector2(i, j));

                // 外周情報なので入っていないグリッドも返す場合がある
                aroundGridList.Add(_grid);
            }
        }

        return aroundGridList;
    }

    public static List<GridHandler> GetAroundGridList_RIGHT(Vector2 _gridIndexNo, int _massCount)
    {
        var aroundGridList = new List<GridHandler>();

        // Same border shape as GetAroundGridList_UP, but with row offsets going negative: it keeps
        // row offset minus mass or column offset mass.
        for (int i = 0; i > -(_massCount + 1); i--)
        {
            for (int j = 0; j < _massCount + 1; j++)
            {
                // 外周だけを繰り返すため
                if (!(i < -_massCount + 1 || j > _massCount - 1))
                {
                    continue;
                }

                GridHandler _grid = GetGridByIndexNo(_gridIndexNo + new Vector2(i, j));

                // 外周情報なので入っていないグリッドも返す場合がある
                aroundGridList.Add(_grid);
            }
        }

        return aroundGridList;
    }

    public static List<GridHandler> GetAroundGridList_DOWN(Vector2 _gridIndexNo, int _massCount)
    {
        var aroundGridList = new List<GridHandler>();

        // Both axes go negative; it keeps row or column offset minus mass.
        for (int i = 0; i > -(_massCount + 1); i--)
        {
            for (int j = 0; j > -(_massCount + 1); j--)
            {
                // 外周だけを繰り返すため
                if (!(i < -_massCount + 1 || j < -_massCount + 1))
                {
                    continue;
                }

                GridHandler _grid = GetGridByIndexNo(_gridIndexNo + new Vector2(i, j));

                // 外周情報なので入っていないグリッドも返す場合がある
                aroundGridList.Add(_grid);
            }
        }

        return aroundGridList;
    }

    public static List<GridHandler> GetAroundGridList_LEFT(Vector2 _gridIndexNo, int _massCount)
    {
        var aroundGridList = new List<GridHandler>();

        // Row offsets go positive and column offsets negative; it keeps row offset mass or column
        // offset minus mass.
        for (int i = 0; i < _massCount + 1; i++)
        {
            for (int j = 0; j > -(_massCount + 1); j--)
            {
                // 外周だけを繰り返すため
                if (!(i > _massCount - 1 || j < -_massCount + 1))
                {
                    continue;
                }

                GridHandler _grid = GetGridByIndexNo(_gridIndexNo + new Vector2(i, j));

                // 外周情報なので入っていないグリッドも返す場合がある
                aroundGridList.Add(_grid);
            }
        }

        return aroundGridList;
    }



    public static Vector2 GetMuiltiMassBuildingUnderPoint(GridHandler _selectedGrid, BuildingDirection _buildingDirection, int _massCount)
    {
        // Returns the smallest row and column index of the block that GetMultiGridList covers for
        // the same direction. For Down with mass 3 at (20, 20), that is (18, 18). A direction not
        // listed leaves (0, 0).
        Vector2 _underPoint = Vector2.zero;

        switch (_buildingDirection)
        {
            case BuildingDirection.Up:
                _underPoint = _selectedGrid.GetGridIndexNo();
                break;
            case BuildingDirection.Right:
                _underPoint = _selectedGrid.GetGridIndexNo() + new Vector2(0, -_massCount + 1);
                break;
            case BuildingDirection.Down:
                _underPoint = _selectedGrid.GetGridIndexNo() + new Vector2(-_massCount + 1, -_massCount + 1);
                break;
            case BuildingDirection.Left:
                _underPoint = _selectedGrid.GetGridIndexNo() + new Vector2(-_massCount + 1, 0);
                break;
        }

        return _underPoint;
    }

    public static Vector2 GetMultiCompositeUnderPoint(GridHandler _selectedGrid, BuildingDirection _buildingDirection, int _massCount)
    {
        // Up and Down match GetMuiltiMassBuildingUnderPoint, but the Right and Left offsets are
        // swapped. For mass 2 at (10, 10), Right gives (9, 10) and Left gives (10, 9).
        Vector2 _underPoint = Vector2.zero;

        switch (_buildingDirection)
        {
            case BuildingDirection.Up:
                _underPoint = _selectedGrid.GetGridIndexNo();
                break;
            case BuildingDirection.Right:
                _underPoint = _selectedGrid.GetGridIndexNo() + new Vector2(-_massCount + 1, 0);
                break;
            case BuildingDirection.Down:
                _underPoint = _selectedGrid.GetGridIndexNo() + new Vector2(-_massCount + 1, -_massCount + 1);
                break;
            case BuildingDirection.Left:
                _underPoint = _selectedGrid.GetGridIndexNo() + new Vector2(0, -_massCount + 1);
                break;
        }

        return _underPoint;
    }

    public static void LoadRoadPosition(int _mapColor = 1, int _RoadType = 1)
    {
        // デバック用のマップの色を取得する
        if (DebugUtils.GetDebugMapColor() > 0)
        {
            _mapColor = DebugUtils.GetDebugMapColor();
        }
        if (DebugUtils.GetDebugMapRoadType() > 0)
        {
            _RoadType = DebugUtils.GetDebugMapRoadType();
        }

        // A debug colour or road type above 0 replaces the passed value. With colour 1 and road
        // type 2 the file name is RoadPosition_1_2.json, and "RoadPoint" is passed with it to
        // build the streaming assets path.
        var _Path = FileUtils.GetStreamingAssettPath(new StringBuilder("RoadPosition_").AppendFormat("{0}_{1}.json", _mapColor, _RoadType).ToString(), "RoadPoint");
        string _StrJson = FileUtils.ReadFile(_Path);
        RoadPositionData _roadPositionData = JsonMapper.ToObject<RoadPositionData>(_StrJson);

        // The old road points are cleared before the new ones are set, so points from the previous
        // map are not kept.
        MST_BuildingConst.Instance.roadPointList.Clear();
        MST_BuildingConst.Instance.SetRoadPosition(_roadPositionData);
    }

    public static void LoadMap(Transform _mapParent, int _mapColor = 1, int _RoadType = 1)
    {
        // デバック用のマップの色を取得する
        if (DebugUtils.GetDebugMapColor() > 0)
        {
            _mapColor = DebugUtils.GetDebugMapColor();
        }
        if (DebugUtils.GetDebugMapRoadType() > 0)
        {
            _RoadType = DebugUtils.GetDebugMapRoadType();
        }

        // An existing child named MapBG is removed so that one background remains; Destroy takes
        // effect at the end of the frame.
        if (_mapParent.FindChild(GridManager.MapBG) != null)
        {
            //単体破棄       
            GameObject.Destroy(_mapParent.FindChild(GridManager.MapBG).gameObject);
        }

        // With colour 1 and road type 2, the path is InGame/Map/BG_1_2 under a Resources folder.
        GameObject _prefab = Resources.Load(new StringBuilder("InGame/Map/BG_").AppendFormat("{0}_{1}", _mapColor, _RoadType).ToString()) as GameObject; //※Resourcesフォルダ以下にあるPrefabのパスを指定
        GameObject _obj = Instantiate(_prefab) as GameObject;
        // Passing false keeps the prefab's local position, rotation and scale under the map
        // parent. The name lets the next call find and destroy this object.
        _obj.transform.SetParent(_mapParent, false);
        _obj.transform.name = GridManager.MapBG;
        _prefab = null;
        // Dropping the local prefab reference first lets UnloadUnusedAssets free the prefab if
        // nothing else uses it.
        Resources.UnloadUnusedAssets();
    }
}
