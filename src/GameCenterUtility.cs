/*
 * Computes achievement state for each tracked category. It pairs a master list of staged goals
 * with the count of stages already received, which is kept in the model's achievementStatus. A
 * category is complete once that count reaches the list length. Progress compares the category's
 * current score with the goal of the current stage, or of the last stage once all are received.
 * ReportProgress sends a percentage to the platform's social API and only logs a failure.
 */
using System.Collections.Generic;
using System.Numerics;
using UnityEngine;

/// <summary>
/// 実績(Game Center)のユーティリティ。進み具合は今の段階の目標に対する値(0～1)、すべての段階を受け取ったら達成済み。
/// </summary>
public static class GameCenterUtility
{
	private static GamePlayModel model
	{
		get { return GamePlayContext.Instance.model; }
	}

	private static MST_AchievementDataConst master
	{
		get { return MST_AchievementDataConst.Instance; }
	}

	/// <summary>
	/// 今の段階(受け取り済みの数、すべて受け取ったら最後の段階)の目標に対する進み具合
	/// </summary>
	public static float GetProgress(List<AchievementDataModel> _list, long _score, int _currentStatus)
	{
		// E.g. goals 10, 100 and 1000 with status 1 and score 55 give 55/100 = 0.55; status 3
		// keeps using 1000.
		long _goal = _list[Mathf.Min(_currentStatus, _list.Count - 1)].goalCount;
		// A goal of zero or less counts as full progress; any other ratio is clamped to the range
		// 0 to 1.
		return _goal <= 0 ? 1f : Mathf.Clamp01((float)((double)_score / _goal));
	}

	/// <summary>
	/// Game Centerへ進み具合(0～100)を送る
	/// </summary>
	public static void ReportProgress(string _achievementId, double _progress)
	{
		Social.ReportProgress(_achievementId, _progress, _success =>
		{
			if (!_success)
			{
				Debug.Log("GameCenter: ReportProgress failed " + _achievementId);
			}
		});
	}

	private static bool IsCompleted(List<AchievementDataModel> _list, int _currentStatus)
	{
		return _currentStatus >= _list.Count;
	}

	public static bool IsCompletedPopulationCity()
	{
		return IsCompleted(master.GetPopulationCityList(), model.achievementStatus.populationCity);
	}

	public static float GetProgressPopulationCity()
	{
		// This category measures the current total resident count, not a cumulative value.
		return GetProgress(master.GetPopulationCityList(), ResidentModelUtils.GetTotalResidentCount(), model.achievementStatus.populationCity);
	}

	public static bool IsCompletedPrestigeCount()
	{
		return IsCompleted(master.GetPrestigeCountList(), model.achievementStatus.prestigeCount);
	}

	public static float GetProgressPrestigeCount()
	{
		return GetProgress(master.GetPrestigeCountList(), model.preStageCount.Value, model.achievementStatus.prestigeCount);
	}

	public static bool IsCompletedCumulativePopulation()
	{
		return IsCompleted(master.GetCumulativePopulationList(), model.achievementStatus.cumulativePopulation);
	}

	public static float GetProgressCumulativePopulation()
	{
		return GetProgress(master.GetCumulativePopulationList(), model.cumulativePopulation.Value, model.achievementStatus.cumulativePopulation);
	}

	public static bool IsCompletedCumulativeTapCount()
	{
		return IsCompleted(master.GetCumulativeTapCountList(), model.achievementStatus.cumulativeTapCount);
	}

	public static float GetProgressCumulativeTapCount()
	{
		return GetProgress(master.GetCumulativeTapCountList(), model.cumulativeTapCount.Value, model.achievementStatus.cumulativeTapCount);
	}

	public static bool IsCompletedCumulativeGiftCount()
	{
		return IsCompleted(master.GetCumulativeGiftCountList(), model.achievementStatus.cumulativeGiftCount);
	}

	public static float GetProgressCumulativeGiftCount()
	{
		return GetProgress(master.GetCumulativeGiftCountList(), model.cumulativeGiftCount.Value, model.achievementStatus.cumulativeGiftCount);
	}

	public static bool IsCompletedCumulativeBuildingConstructCount()
	{
		return IsCompleted(master.GetCumulativeBuildingConstructCountList(), model.achievementStatus.cumulativeBuildingConstructCount);
	}

	public static float GetProgressCumulativeBuildingConstructCount()
	{
		return GetProgress(master.GetCumulativeBuildingConstructCountList(), model.cumulativeBuildingConstructCount.Value, model.achievementStatus.cumulativeBuildingConstructCount);
	}

	public static bool IsCompletedCumulativeGoldCount()
	{
		return IsCompleted(master.GetCumulativeGoldCountList(), model.achievementStatus.cumulativeGoldCount);
	}

	public static float GetProgressCumulativeGoldCount()
	{
		BigInteger _gold = model.cumulativeGoldCount.Value;
		// Gold above long.MaxValue is capped first, because an explicit conversion from BigInteger
		// to long throws on overflow.
		long _score = _gold >= new BigInteger(long.MaxValue) ? long.MaxValue : (long)_gold;
		return GetProgress(master.GetCumulativeGoldCountList(), _score, model.achievementStatus.cumulativeGoldCount);
	}
}
