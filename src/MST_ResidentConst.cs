/*
 * Serves lookups over the resident master tables: residents by id, join entries by building or by
 * resident, unlock and uncap entries grouped by resident id, and population unlock data by
 * building. Every query rescans its list on each call, and the list and dictionary results are
 * newly built. Uncap caps are ordered by resident count, while the other groupings keep list
 * order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MST_ResidentConst : SingletonScriptableObject<MST_ResidentConst>
{
    [SerializeField]
    public List<ResidentModel> masterResidentList = new List<ResidentModel>();
    [SerializeField]
    public List<ResidentJoinModel> masterResidentJoinList = new List<ResidentJoinModel>();
    [SerializeField]
    public List<ResidentUnlockBuildingModel> masterResidentUnlockBuildingList = new List<ResidentUnlockBuildingModel>();
    [SerializeField]
    public List<PupulationUnlockBuildingModel> masterPupulationUnlockBuildingList = new List<PupulationUnlockBuildingModel>();
    
    [SerializeField]
    public List<UncapBuildingModel> masterUncapBuildingList = new List<UncapBuildingModel>();

    public ResidentModel GetResidentMstDataById(int _residentId)
    {
        // The first match is returned, or null when the id is absent.
        ResidentModel _result = masterResidentList.Where(x => x.residentId == _residentId).FirstOrDefault();
        return _result;
    }

    public List<ResidentJoinModel> GetResidentJoinListByBuildingId(int _buildingId)
    {
        // Returns an empty list when no entry matches, never null.
        List<ResidentJoinModel> _result = masterResidentJoinList.Where(x => x.buildingId == _buildingId).ToList();

        return _result;
    }

    public List<ResidentJoinModel> GetResidentJoinListByResidentId(int _residentId)
    {
        List<ResidentJoinModel> _result = masterResidentJoinList.Where(x => x.residentId == _residentId).ToList();

        return _result;
    }

    /// <summary>
    /// Groups building ids by resident id in list order, so entries (1,10), (2,20) and (1,30) give
    /// {1:[10,30], 2:[20]}, and duplicate pairs are kept.
    /// </summary>
    public Dictionary<int, List<int>> GetResidentUnlockBuildingDictionary() 
    {
        var _result = new Dictionary<int, List<int>>();

        masterResidentUnlockBuildingList.ForEach(_item =>
        {
            List<int> _value = null;
            if (!_result.TryGetValue(_item.residentId, out _value))
            {
                _value = new List<int>();
                _result.Add(_item.residentId, _value);
            }

            _value.Add(_item.buildingId);
        });

        return _result;
    }

    public Dictionary<int, List<UncapBuildingModel.Cap>> GetUncapBuildingDictionary()
    {
        var _result = new Dictionary<int, List<UncapBuildingModel.Cap>>();

        masterUncapBuildingList.ForEach(_item =>
        {
            List<UncapBuildingModel.Cap> _value = null;
            // Uses the same grouping as the unlock dictionary, collecting each entry's cap under
            // its resident id.
            if (!_result.TryGetValue(_item.residentId, out _value))
            {
                _value = new List<UncapBuildingModel.Cap>();
                _result.Add(_item.residentId, _value);
            }

            _value.Add(_item.cap);
        });

        //出力結果値でソートする
        //※出し方によって値が飛んで見えるので、ここでやる
        foreach (var _keyValuePair in _result)
        {
            // Sorts each resident's caps ascending by residentCount, so caps of 5, 2 and 8 become
            // 2, 5 and 8 whatever the list order.
            _keyValuePair.Value.Sort((a, b) =>
            {
                return a.residentCount.CompareTo(b.residentCount);
            });
        }

        return _result;
    }

    public PupulationUnlockBuildingModel GetPupulationUnlockBuildingData(int _buildingId)
    {
        int _count = masterPupulationUnlockBuildingList.Count;
        // A linear scan returns the first entry for the building, or null if there is none.
        for (int _index = 0;_index < _count;_index++)
        {
            if (masterPupulationUnlockBuildingList[_index].buildingId == _buildingId)
            {
                return masterPupulationUnlockBuildingList[_index];
            }
        }
        return null;
    }
}
