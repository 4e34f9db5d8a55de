using System.Collections.Generic;

namespace Framework
{
	/// <summary>
	/// セーブデータの読み込み。
	/// </summary>
	public static class GameSaveUtils
	{
		public static List<GridParameter> LoadUsedGridList()
		{
			return null;
		}
	}
}
