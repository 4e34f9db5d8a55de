/*
 * Holds gift event master data and two icon tables, and answers which gift events a player can
 * reach. Several queries read the selected policy and the reserve-resident entries from
 * GamePlayContext.Instance.model. If the selected policy has reserved resident counts, its last
 * entry changes the thresholds: listing extends up to it, and random picks only take events above
 * it. The icon lookups are linear scans that return the first match or a fallback value.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Numerics;

public class MST_GiftEventConst : SingletonScriptableObject<MST_GiftEventConst>
{
    [SerializeField]
    public List<GiftEventModel> masterGiftEventList = new List<GiftEventModel>();
    [SerializeField]
    public List<PeapleIconToMessage> masterPeapleIconToMessageList = new List<PeapleIconToMessage>();
    [SerializeField]
    public List<PeapleIconToBuilding> masterPeapleIconToBuildingList = new List<PeapleIconToBuilding>();
    public List<GiftEventModel> GetGiftEventListData(long _residentCount , BigInteger _gold)
    {
        // Has no policy filter. An event qualifies once its resident threshold is reached and its
        // cost is affordable.
        List<GiftEventModel> _result = masterGiftEventList.Where(x => x.residentCount <= _residentCount && x.cost <= _gold ).ToList();

        return _result;
    }
    public bool CanConstructSpecialBuilding(long _residentCount ,BigInteger _gold)
    {
        // The Select does not change the count, so this is true when any event qualifies.
        int _result = masterGiftEventList.Where(x => x.residentCount <= _residentCount && x.cost <= _gold).Select(x => x.buildingId).Count();
        return _result > 0;
    }
    public List<GiftEventModel> GetGiftEventListData(long _residentCount)
    {
        List<GiftEventModel> _result = null;
        // Looks for a reserve entry for the selected policy. With no entry, or an empty list, the
        // current resident count is the only threshold.
        ReserveResident _reserveResident = GamePlayContext.Instance.model.reserveResidentToGiftEventDic.Where(x => x.policyId == GamePlayContext.Instance.model.selectedPolicyType.Value).FirstOrDefault();
        if (_reserveResident == null)
        {
            _result = masterGiftEventList.Where(x => x.residentCount <= _residentCount && x.policyId == GamePlayContext.Instance.model.selectedPolicyType.Value).ToList();
            return _result;
        }

        if (_reserveResident.reserveResidentList.Count == 0)
        {
            _result = masterGiftEventList.Where(x => x.residentCount <= _residentCount && x.policyId == GamePlayContext.Instance.model.selectedPolicyType.Value).ToList();
            return _result;
        }

        // Only the last element of the reserve list is used.
        long _nextResident = _reserveResident.reserveResidentList.Last();
        // A reserved count above the current one raises the threshold. For example, 100 residents
        // with 150 last reserved lists events with residentCount up to 150.
        if (_nextResident > _residentCount)
        {
            _result = masterGiftEventList.Where(x => x.residentCount <= _nextResident && x.policyId == GamePlayContext.Instance.model.selectedPolicyType.Value).ToList();
        }
        else
        {
            _result = masterGiftEventList.Where(x => x.residentCount <= _residentCount && x.policyId == GamePlayContext.Instance.model.selectedPolicyType.Value).ToList();
        }
        return _result;
    }
    public bool CanConstructSpecialBuilding(long _residentCount )
    {
        int _result = 0;
        // Any reserve entry, for any policy, makes the result true without checking the master
        // list.
        _result = GamePlayContext.Instance.model.reserveResidentToGiftEventDic.Count;
        if(_result == 0)
        {
            _result = masterGiftEventList.Where(x => x.residentCount <= _residentCount && x.policyId == GamePlayContext.Instance.model.selectedPolicyType.Value).Select(x => x.buildingId).Count();
        }
        return _result > 0;
    }
    public GiftEventModel GetResidentToGiftEvent(long _residentCount)
    {
        List<GiftEventModel> _result = null;
        ReserveResident _reserveResident = GamePlayContext.Instance.model.reserveResidentToGiftEventDic.Where(x => x.policyId == GamePlayContext.Instance.model.selectedPolicyType.Value).FirstOrDefault();
        if (_reserveResident == null)
        {
            _result = masterGiftEventList.Where(x => x.residentCount <= _residentCount && x.policyId == GamePlayContext.Instance.model.selectedPolicyType.Value).ToList();
            // Random.Range with int arguments excludes its upper bound, so the index stays inside
            // the list. Null is returned when nothing qualifies.
            return _result.Count > 0 ? _result[Random.Range(0, _result.Count)] : null ;
        }

        if (_reserveResident.reserveResidentList.Count == 0)
        {
            _result = masterGiftEventList.Where(x => x.residentCount <= _residentCount && x.policyId == GamePlayContext.Instance.model.selectedPolicyType.Value).ToList();
            return _result.Count > 0 ? _result[Random.Range(0, _result.Count)] : null;
        }

        long _nextResident = _reserveResident.reserveResidentList.Last();

        // Only events above the last reserved count qualify. For example, last reserved 150 and
        // 300 residents allow thresholds in (150, 300].
        _result = masterGiftEventList.Where(x => x.residentCount <= _residentCount && x.residentCount > _nextResident && x.policyId == GamePlayContext.Instance.model.selectedPolicyType.Value).ToList();

        return _result.Count > 0 ? _result[Random.Range(0, _result.Count)] : null;
    }
    public bool IsGiftEventBuilding( int _buildingId)
    {
        // True when any entry uses this building id.
        int _result = masterGiftEventList.Where(x => x.buildingId == _buildingId).Count();
        return _result > 0;
    }
    public GiftEventModel GetGiftEventData(int _buildingId)
    {
        int _count = masterGiftEventList.Count;
        for(int _index = 0;_index < _count ;_index++)
        {
            if (masterGiftEventList[_index].buildingId == _buildingId)
            {
                return masterGiftEventList[_index];
            }
        }
        return null;
    }
    public int GetPeapleNo(string _messageId)
    {

        int _count = masterPeapleIconToMessageList.Count;
        for (int _index = 0; _index < _count; _index++)
        {
            // Equals is called on _messageId, so it must not be null.
            if (_messageId.Equals(masterPeapleIconToMessageList[_index].messageId))
            {
                return masterPeapleIconToMessageList[_index].peapleIconNo;
            }
        }
        // Unmatched message ids fall back to icon number 1.
        return 1;
    }
    public PeapleIconToBuilding GetPeapleIconToBuilding(int _buildingId)
    {
        int _count = masterPeapleIconToBuildingList.Count;
        for (int _index = 0; _index < _count; _index++)
        {
            if (_buildingId.Equals(masterPeapleIconToBuildingList[_index].buildingId))
            {
                return masterPeapleIconToBuildingList[_index];
            }
        }
        // The first entry is the fallback, so an empty list throws ArgumentOutOfRangeException
        // here.
        return masterPeapleIconToBuildingList[0];
    }
}
