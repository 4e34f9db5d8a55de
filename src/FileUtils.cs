/*
 * Joins StreamingAssets, a directory and a file name into a path, and reads a whole file as text.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// ファイルのユーティリティ。
/// </summary>
public static class FileUtils
{
	/// <summary>
	/// StreamingAssets/ディレクトリ/ファイルのパス。
	/// </summary>
	public static string GetStreamingAssettPath(string _fileName, string _directory)
	{
		return Path.Combine(Application.streamingAssetsPath, _directory, _fileName);
	}

	public static string ReadFile(string _path)
	{
		return File.ReadAllText(_path);
	}
}
