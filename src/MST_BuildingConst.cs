/*
 * Serves building master data held in serialized lists: building records by id, a building's
 * composite parts in their configured order, and localized building names. It also builds up a
 * list of road points copied from road position data.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MST_BuildingConst : SingletonScriptableObject<MST_BuildingConst>
{
    [SerializeField]
    public List<BuildingModel> masterBuildingList = new List<BuildingModel>();
    [SerializeField]
    public List<BuildingCompositeModel> masterBuildingCompositeList = new List<BuildingCompositeModel>();
    [SerializeField]
    public List<Vector2> roadPointList = new List<Vector2>();

    public BuildingModel GetBuildingMstDataByBuildingId(int _buildingId)
    {
        // Returns the first record with a matching id, or null when there is none.
        BuildingModel _result = masterBuildingList.Where(x => x.buildingId == _buildingId).FirstOrDefault();
        return _result;
    }

    public List<BuildingCompositeModel> GetCompositeBuildingListByBuildingId(int _buildingId)
    {
        // Gives an empty list when nothing matches. OrderBy is stable, so parts that share a
        // compositeOrder keep their master-list order.
        List<BuildingCompositeModel> _result = masterBuildingCompositeList.Where(x => x.buildingId == _buildingId).OrderBy(x => x.compositeOrder).ToList();

        return _result;
    }
    public List<BuildingCompositeModel> GetCompositeBuildingListByBuildingId(int _buildingId, int _compositeType)
    {
        List<BuildingCompositeModel> _result = masterBuildingCompositeList.Where(x => x.buildingId == _buildingId && x.compositeType == _compositeType).OrderBy(x => x.compositeOrder).ToList();

        return _result;
    }

    public void SetRoadPosition(RoadPositionData _roadPositionData)
    {
        int _count = _roadPositionData.roadVectorList.Count;
        // Points are appended after whatever the list already holds. Nothing is cleared, so
        // repeated calls add to earlier points.
        for (int _index = 0; _index < _count; _index++)
        {
            roadPointList.Add(new Vector2(_roadPositionData.roadVectorList[_index].x, _roadPositionData.roadVectorList[_index].y));
        }
    }

    public string GetBuildingName(int _buildingId)
    {
        // The id is appended with no padding or separator, e.g. id 12 gives the key
        // Building_Name12.
        string _key = string.Format("Building_Name{0}", _buildingId);
        return LabelUtils.GetLocalTextSet(_key).text;
    }

}
