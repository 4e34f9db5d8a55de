/// <summary>
/// 実績の受け取り状況。(各リストの受け取り済みの数)
/// </summary>
public class AchievementStatus
{
	/// <summary>
	/// Counts of received stages; GameCenterUtility uses each as the current stage index in its
	/// list.
	/// </summary>
	public int populationCity;
	public int prestigeCount;
	public int cumulativeBuildingConstructCount;
	public int cumulativeGiftCount;
	public int cumulativeGoldCount;
	public int cumulativePopulation;
	public int cumulativeTapCount;
}
