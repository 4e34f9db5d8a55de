using System.Collections.Generic;

/// <summary>
/// 実績(Game Center)のユーティリティ。
/// </summary>
public static class GameCenterUtility
{
	public static float GetProgress(List<AchievementDataModel> _list, long _score, int _currentStatus)
	{
		return 0f;
	}

	public static void ReportProgress(string _achievementId, double _progress)
	{
	}

	public static bool IsCompletedPopulationCity()
	{
		return false;
	}

	public static float GetProgressPopulationCity()
	{
		return 0f;
	}

	public static bool IsCompletedPrestigeCount()
	{
		return false;
	}

	public static float GetProgressPrestigeCount()
	{
		return 0f;
	}

	public static bool IsCompletedCumulativePopulation()
	{
		return false;
	}

	public static float GetProgressCumulativePopulation()
	{
		return 0f;
	}

	public static bool IsCompletedCumulativeTapCount()
	{
		return false;
	}

	public static float GetProgressCumulativeTapCount()
	{
		return 0f;
	}

	public static bool IsCompletedCumulativeGiftCount()
	{
		return false;
	}

	public static float GetProgressCumulativeGiftCount()
	{
		return 0f;
	}

	public static bool IsCompletedCumulativeBuildingConstructCount()
	{
		return false;
	}

	public static float GetProgressCumulativeBuildingConstructCount()
	{
		return 0f;
	}

	public static bool IsCompletedCumulativeGoldCount()
	{
		return false;
	}

	public static float GetProgressCumulativeGoldCount()
	{
		return 0f;
	}
}
