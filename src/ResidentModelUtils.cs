using System.Numerics;

/// <summary>
/// 住民モデルのユーティリティ。
/// </summary>
public static class ResidentModelUtils
{
	public static long GetTotalResidentCount()
	{
		return 0;
	}

	public static BigInteger GetTotalTaxRevenue()
	{
		return 0;
	}
}
