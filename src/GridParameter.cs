/*
 * Serializable per-grid state: usage, road and under-point flags, an underlying grid index and
 * position, a model, and a neighbour list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class GridParameter
{
    [SerializeField]
    public bool isUsed;
    [SerializeField]
    public bool isUnderPoint;

    [SerializeField]
    public bool isRoad;

    /// <summary>
    /// Created inline, so a new instance starts with a model rather than null.
    /// </summary>
    public GridModel gridModel = new GridModel();

    [SerializeField]
    public Vector2 underGridIndexNo = Vector2.zero;

    [SerializeField]
    public Vector2 underGridPosition = Vector2.zero;

    /// <summary>
    /// Starts empty.
    /// </summary>
    public List<GridHandler> nearGrids = new List<GridHandler>();
}
