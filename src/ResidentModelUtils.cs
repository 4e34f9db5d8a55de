/*
 * Walks every resident entry of the game-play model to give the total population as a long and the
 * total tax revenue as a BigInteger.
 */
using System.Numerics;

/// <summary>
/// 住民モデルのユーティリティ。
/// </summary>
public static class ResidentModelUtils
{
	/// <summary>
	/// 人口(全住民の数)
	/// </summary>
	public static long GetTotalResidentCount()
	{
		long _total = 0;
		foreach (ResidentObject _resident in GamePlayContext.Instance.model.resident.Values)
		{
			_total += _resident.count;
		}
		return _total;
	}

	/// <summary>
	/// 税収(住民の数 x 住民の税)
	/// </summary>
	public static BigInteger GetTotalTaxRevenue()
	{
		BigInteger _total = 0;
		foreach (ResidentObject _resident in GamePlayContext.Instance.model.resident.Values)
		{
			// The cast makes the multiplication BigInteger, so count times tax cannot overflow;
			// for example, 3 residents with tax 5 add 15.
			_total += (BigInteger)_resident.count * _resident.tax;
		}
		return _total;
	}
}
