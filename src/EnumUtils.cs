/*
 * Counts the values of enum T, e.g. 4 for BuildingDirection.
 */
using System;

/// <summary>
/// Enumのユーティリティ。
/// </summary>
public static class EnumUtils
{
	public static int GetEnumLength<T>()
	{
		return Enum.GetValues(typeof(T)).Length;
	}
}
