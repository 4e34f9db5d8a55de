/*
 * Singleton asset holding the charge master list, with lookup of one entry by type.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MST_ChargeConst : SingletonScriptableObject<MST_ChargeConst>
{
    [SerializeField]
    public List<ChargeModel> masterChargeList = new List<ChargeModel>();

    public ChargeModel GetChargeMstDataByType(int _type)
    {
        // The first match wins, and the result is null when no entry has that type.
        ChargeModel _result = masterChargeList.Where(x => x.type == _type).FirstOrDefault();
        return _result;
    }

}
