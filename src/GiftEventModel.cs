/*
 * Serializable data record for a gift event: a policy id and resident count, tied to one building
 * with its cost and diamond cost.
 */
using UnityEngine;
using System;

[Serializable]
public class GiftEventModel
{
    public int policyId;
    public long residentCount;
    public int buildingId;
    public long cost;
	public int costDiamond;

    /// <summary>
    /// Second and third buildings repeat the same id, cost and diamond-cost trio.
    /// </summary>
    public int secondBuildingId;
    public long secondBuildingCost;
    public int secondBuildingCostDiamond;

    public int thirdBuildingId;
    public long thirdBuildingCost;
    public int thirdBuildingCostDiamond;
}
