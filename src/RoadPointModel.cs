/*
 * Serializable integer x/y point type, plus a container whose list of such points starts empty.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class RoadPointModel
{
    public int x;

    public int y;
}

[Serializable]
public class RoadPositionData
{
    public List<RoadPointModel> roadVectorList = new List<RoadPointModel>();
}
