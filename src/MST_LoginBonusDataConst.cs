/*
 * Returns a login-bonus day's diamond reward from entries sorted by day, clamping the index to the
 * last entry.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MST_LoginBonusDataConst : SingletonScriptableObject<MST_LoginBonusDataConst>
{
    [SerializeField]
    public List<LoginBonusDataModel> loginBonusDataList = new List<LoginBonusDataModel>();

    private List<LoginBonusDataModel> GetSortedList()
    {
        return loginBonusDataList.OrderBy(a => a.day).ToList();
    }

    public int GetDiamond(int dayIndex)
    {
        // With 7 entries, an index of 9 becomes 6, which reads the highest-day entry.
        dayIndex = System.Math.Min(dayIndex, loginBonusDataList.Count - 1);

        return GetSortedList()[dayIndex].diamond;
    }
}
