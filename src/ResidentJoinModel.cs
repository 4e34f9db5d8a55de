/*
 * Serializable record pairing a resident id with a building id.
 */
using System;

[Serializable]
public class ResidentJoinModel
{
    // 住人新規追加直後にカウントを1つ増やす処理が入っているのだが
    // その増やされた住人が所属している建築物の連番
    public int buildingId;

    public int residentId;

}
