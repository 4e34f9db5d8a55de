/*
 * Holds a grid cell's index, position and group id; the group id defaults to 1.
 */
using UnityEngine;
using System;

[Serializable]
public class GridModel
{
    [SerializeField]
    public Vector2 gridIndexNo = Vector2.zero;

    //グリッドの位置
    public Vector2 gridPosition = Vector2.zero;
    //グループを決めるためのID
    public int gridGroupId = 1;
}
