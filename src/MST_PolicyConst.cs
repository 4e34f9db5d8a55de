/*
 * Holds policy master data and per-policy building pickup weights. It picks a building id by
 * weighted random from the pickup entries of the selected policy, and looks up a policy by its id.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MST_PolicyConst : SingletonScriptableObject<MST_PolicyConst>
{
    [SerializeField]
    public List<PolicyModel> masterPolicyData = new List<PolicyModel>();
    [SerializeField]
    public List<PolicyBuildingPickupModel> masterPolicyBuildingPickupData = new List<PolicyBuildingPickupModel>();

    public List<PolicyBuildingPickupModel> GetPickupBuildings()
    {
        // Keeps the pickup entries whose buildingPickUpType equals the selected policy type.
        List<PolicyBuildingPickupModel> _result = masterPolicyBuildingPickupData.Where(x => x.buildingPickUpType == GamePlayContext.Instance.model.selectedPolicyType.Value).ToList();
        return _result;
    }
    public int GetBuildingIdByPolicyRate(List<int> _buildingIds)
    {
        int _result = 0;
        List<PolicyBuildingPickupModel> _data = GetPickupBuildings();
        List<PolicyBuildingPickupModel> _workData = new List<PolicyBuildingPickupModel>();
        int _sum = 0;
        for (int i = 0; i < _data.Count; i++)
        {
            // Duplicate pickup entries for one building each add their rate.
            if (_buildingIds.Contains( _data[i].buildingId))
            {
                _sum += _data[i].rate;
                _workData.Add(_data[i]);
            }
        }
        // Weighted pick. For rates 30 and 70 the sum is 100; a value of 45 fails 45<30 but passes
        // 45<100, so the second building is chosen.
        int _randomValue = Random.Range(0, _sum);
        int _cumulativeRate = 0;

        for (int i = 0; i < _workData.Count; i++)
        {
            _cumulativeRate += _workData[i].rate;
            if (_randomValue < _cumulativeRate)
            {
                _result = _workData[i].buildingId;
                break;
            }
        }
        // When nothing matched, the sum is 0 and the loop never picks. Ids of 0 or below also fall
        // through to a uniform pick, which needs a non-empty _buildingIds.
        if (_result > 0)
        {
            return _result;
        }
        return _buildingIds[Random.Range(0, _buildingIds.Count)];

    }
    /// <summary>
    /// 選択中の政策データ.
    /// </summary>
    public PolicyModel GetSelectedPolicyModel(int _policyId)
    {
        // Null when no policy has this id.
        PolicyModel _model = masterPolicyData.Where(x => x.policyId == _policyId).FirstOrDefault();

        return _model;
    }
}
