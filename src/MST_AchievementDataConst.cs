/*
 * Achievement master data, held as a ScriptableObject asset that is loaded and cached through
 * SingletonScriptableObject. It keeps one serialized list of tiers per achievement kind, with the
 * tiers in ascending order of their targets. Each getter returns the asset's own list object, so a
 * caller that changes the returned list changes the shared data for the rest of the session.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 実績のマスターデータ。(種類ごとの段階のリスト、目標の小さい順)
/// </summary>
public class MST_AchievementDataConst : SingletonScriptableObject<MST_AchievementDataConst>
{
	/// <summary>
	/// These lists are public and also marked SerializeField. Either one alone would make Unity
	/// serialize them, so the tier order the getters return is the order set on the asset.
	/// </summary>
	[SerializeField]
	public List<AchievementDataModel> populationCityList = new List<AchievementDataModel>();
	[SerializeField]
	public List<AchievementDataModel> prestigeCountList = new List<AchievementDataModel>();
	[SerializeField]
	public List<AchievementDataModel> cumulativePopulationList = new List<AchievementDataModel>();
	[SerializeField]
	public List<AchievementDataModel> cumulativeTapCountList = new List<AchievementDataModel>();
	[SerializeField]
	public List<AchievementDataModel> cumulativeGiftCountList = new List<AchievementDataModel>();
	[SerializeField]
	public List<AchievementDataModel> cumulativeBuildingConstructCountList = new List<AchievementDataModel>();
	[SerializeField]
	public List<AchievementDataModel> cumulativeGoldCountList = new List<AchievementDataModel>();

	public List<AchievementDataModel> GetPopulationCityList()
	{
		return populationCityList;
	}

	public List<AchievementDataModel> GetPrestigeCountList()
	{
		return prestigeCountList;
	}

	public List<AchievementDataModel> GetCumulativePopulationList()
	{
		return cumulativePopulationList;
	}

	public List<AchievementDataModel> GetCumulativeTapCountList()
	{
		return cumulativeTapCountList;
	}

	public List<AchievementDataModel> GetCumulativeGiftCountList()
	{
		return cumulativeGiftCountList;
	}

	public List<AchievementDataModel> GetCumulativeBuildingConstructCountList()
	{
		return cumulativeBuildingConstructCountList;
	}

	public List<AchievementDataModel> GetCumulativeGoldCountList()
	{
		return cumulativeGoldCountList;
	}
}
