/*
 * Serializable record holding a population count, a building id and a tap count.
 */
using System;

[Serializable]
public class PupulationUnlockBuildingModel
{
    public long population;
    public int buildingId;
    public int tapCount;
}
