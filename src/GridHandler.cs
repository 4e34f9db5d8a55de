/*
 * Holds one map cell's state in a GridParameter and gives get and set access to it: world
 * position, row and column index, ring group id, occupied and road flags, and the under point that
 * ties the cells of one building together. The grid manager and grid utility read and write these
 * values while placing, releasing, saving and restoring buildings.
 */
using UnityEngine;

public class GridHandler
{
    [SerializeField]
    private GridParameter gridParameter;

    //------------------------------------------------------------
    // override
    //------------------------------------------------------------

    public GridHandler()
    {
        gridParameter = new GridParameter();
    }

    //------------------------------------------------------------
    // public method
    //------------------------------------------------------------

    /// <summary>
    /// GridのPosition座標情報を登録する
    /// </summary>
    public void SetGridPosition(Vector2 _position)
    {
        gridParameter.gridModel.gridPosition = _position;
    }

    /// <summary>
    /// 現在のGridのGridModel内容を返す
    /// </summary>
    public Vector2 GetGridPosition()
    {
        return gridParameter.gridModel.gridPosition;
    }

    /// <summary>
    /// GridのIndexNoをセットする
    /// </summary>
    public void SetGridIndexNo(int _rowIndex, int _colIndex)
    {
        // Row goes into x and column into y. The grid manager uses this value as the cell's
        // dictionary key, so changing it after registration leaves that key pointing at a cell
        // with a different index.
        gridParameter.gridModel.gridIndexNo = new Vector2(_rowIndex, _colIndex);
    }

    /// <summary>
    /// 現在のGridのGridModelに配置しているIndexNo情報を返す
    /// </summary>
    public Vector2 GetGridIndexNo()
    {
        return gridParameter.gridModel.gridIndexNo;
    }

    /// <summary>
    /// GridのグループIDをセットする
    /// </summary>
    public void SetGridGroupId(int _groupId)
    {
        gridParameter.gridModel.gridGroupId = _groupId;
    }

    /// <summary>
    /// 現在のGridのグループIDを返す
    /// </summary>
    public int GetGridGroupId()
    {
        return gridParameter.gridModel.gridGroupId;
    }

    /// <summary>
    /// Gridを占領する
    /// </summary>
    public void PossessGrid()
    {
        // This only sets a flag and keeps no count, so possessing twice and then releasing once
        // leaves the cell free.
        gridParameter.isUsed = true;
    }

    /// <summary>
    /// Gridを放棄する
    /// </summary>
    public void ReleaseGrid()
    {
        gridParameter.isUsed = false;
    }

    /// <summary>
    /// Gridを占領されたかどうかを返す
    /// </summary>
    public bool IsUsed()
    {
        return gridParameter.isUsed;
    }

    /// <summary>
    /// 選択されたグリッドしは道かどうかを返す
    /// </summary>
    public bool IsRoad()
    {
        return gridParameter.isRoad;
    }

    /// <summary>
    /// グリッドを道に設置
    /// </summary>
    public void SetToRoad()
    {
        gridParameter.isRoad = true;
    }

    /// <summary>
    /// ポイント位置座標をセットする
    /// </summary>
    public void SetUnderGridPosition(Vector2 _underPoint)
    {
        // For a building that covers several cells, every cell stores the same under point: the
        // world position of the block's lowest-index cell. That lets the whole building be found
        // and released from any one of its cells.
        gridParameter.underGridPosition = _underPoint;
    }

    /// <summary>
    /// ポイント位置座標を返す
    /// </summary>
    public Vector2 GetUnderGridPosition()
    {
        return gridParameter.underGridPosition;
    }

    /// <summary>
    /// ポイントIndexをセットする
    /// </summary>
    public void SetUnderGridIndexNo(Vector2 _underPoint)
    {
        gridParameter.underGridIndexNo = _underPoint;
    }

    /// <summary>
    /// ポイントIndexを返す
    /// </summary>
    public Vector2 GetUnderGridIndexNo()
    {
        return gridParameter.underGridIndexNo;
    }

    /// <summary>
    /// UnderPointフラグをセットする
    /// </summary>
    public void SetUnderPointFlag(bool _isUnderPoint)
    {
        // True only on the cell that is the under point itself; the other cells of the same block
        // keep false.
        gridParameter.isUnderPoint = _isUnderPoint;
    }

    /// <summary>
    /// 現のGridの情報がUnderPointかどうかを返す
    /// </summary>
    public bool IsUnderPoint()
    {
        return gridParameter.isUnderPoint;
    }

    /// <summary>
    /// 現在のGridの中身パラメータを返す
    /// </summary>
    public GridParameter GetGridParameter()
    {
        return gridParameter;
    }

    /// <summary>
    /// GridのパラメーターをリセットしてUnusedにする
    /// </summary>
    public void ResetGridParameter()
    {
        // Frees the cell but keeps isRoad and the under point index and position, so a road cell
        // becomes unused yet stays marked as road.
        gridParameter.isUsed = false;
        gridParameter.isUnderPoint = false;
        gridParameter.nearGrids.Clear();
    }
}
