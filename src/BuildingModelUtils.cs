/*
 * Collects buildable building ids without duplicates. It takes them first from the
 * residentUnlockBuildingDictionary entry of each unlocked resident, then from the unlock rules met
 * by tap count or population.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 建物モデルのユーティリティ。
/// </summary>
public static class BuildingModelUtils
{
	/// <summary>
	/// 建てられる建物: ロックが外れた住民が解放する建物と、解放条件(タップ数か人口)を満たした建物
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

		// これまでで最大のタップ数と人口で解放
		long _tap = Math.Max(_model.maxTotalTapCount.Value, _model.tapCount.Value);
		long _population = Math.Max(_model.maxTotalResident.Value, ResidentModelUtils.GetTotalResidentCount());
		MST_ResidentConst.Instance.masterPupulationUnlockBuildingList.ForEach(_unlock =>
		{
			// A rule with population 0 is tap-based, e.g. tapCount 100 unlocks once the larger of
			// the best and current tap counts reaches 100; other rules compare population.
			bool _isUnlocked = _unlock.population == 0 ? _unlock.tapCount <= _tap : _unlock.population <= _population;
			if (_isUnlocked && !_ids.Contains(_unlock.buildingId))
			{
				_ids.Add(_unlock.buildingId);
			}
		});
		return _ids;
	}
}
