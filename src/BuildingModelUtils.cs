using System.Collections.Generic;

/// <summary>
/// 建物モデルのユーティリティ。
/// </summary>
public static class BuildingModelUtils
{
	/// <summary>
	/// 建てられる建物: ロックが外れた住民が解放する建物
	/// </summary>
	public static List<int> GetBuildableIds()
	{
		GamePlayModel _model = GamePlayContext.Instance.model;
		List<int> _ids = new List<int>();
		foreach (ResidentObject _resident in _model.resident.Values)
		{
			List<int> _buildingIds;
			if (_resident.isLocked || !_model.residentUnlockBuildingDictionary.TryGetValue(_resident.residentId, out _buildingIds))
			{
				continue;
			}
			_buildingIds.ForEach(_id =>
			{
				if (!_ids.Contains(_id))
				{
					_ids.Add(_id);
				}
			});
		}
		return _ids;
	}
}
