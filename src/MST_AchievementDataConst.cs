using System.Collections.Generic;

/// <summary>
/// 実績のマスターデータ。
/// </summary>
public class MST_AchievementDataConst : SingletonScriptableObject<MST_AchievementDataConst>
{
	public List<AchievementDataModel> GetPopulationCityList()
	{
		return null;
	}

	public List<AchievementDataModel> GetPrestigeCountList()
	{
		return null;
	}

	public List<AchievementDataModel> GetCumulativePopulationList()
	{
		return null;
	}

	public List<AchievementDataModel> GetCumulativeTapCountList()
	{
		return null;
	}

	public List<AchievementDataModel> GetCumulativeGiftCountList()
	{
		return null;
	}

	public List<AchievementDataModel> GetCumulativeBuildingConstructCountList()
	{
		return null;
	}

	public List<AchievementDataModel> GetCumulativeGoldCountList()
	{
		return null;
	}
}
