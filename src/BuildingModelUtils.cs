using System.Collections.Generic;

/// <summary>
/// 建物モデルのユーティリティ。
/// </summary>
public static class BuildingModelUtils
{
	public static List<int> GetBuildableIds()
	{
		return null;
	}
}
