using System.IO;
using UnityEngine;

/// <summary>
/// File locations of the game.
/// </summary>
public static class FileUtil
{
	/// <summary>
	/// The folder that holds the game's data folder (Application.dataPath).
	/// </summary>
	public static string GetProjectRoot()
	{
		return Path.GetDirectoryName(Application.dataPath);
	}
}
