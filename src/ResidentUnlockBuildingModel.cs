/*
 * Serializable record pairing a resident id with a building id.
 */
using System;

// 「住民が新規追加されたら解放する建築物」
[Serializable]
public class ResidentUnlockBuildingModel
{
    // id の値と同じ
    public int residentId;

    public int buildingId;
}
