/*
 * Serializable record linking a resident id to a nested Cap of resident count and building cap
 * count.
 */
using System;

[Serializable]
public class UncapBuildingModel
{
    public Cap cap;
    public int residentId;

    [Serializable]
    public struct Cap {
        public long residentCount;
        public int buildingCapCount;
    }
}
