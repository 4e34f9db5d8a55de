/*
 * Returns Application.version, the version string set in the build.
 */
using UnityEngine;

/// <summary>
/// アプリのバージョン。
/// </summary>
public static class GetAppVersionUtils
{
	public static string GetAppVersionName()
	{
		return Application.version;
	}
}
