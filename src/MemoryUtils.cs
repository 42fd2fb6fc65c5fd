using System.IO;
using UnityEngine;

/// <summary>
/// Free storage on the device, read from the drive that holds the game's saved data.
/// </summary>
public static class MemoryUtils
{
	public static long GetAvailableInternalStorageBytes()
	{
		return new DriveInfo(Path.GetFullPath(Application.persistentDataPath)).AvailableFreeSpace;
	}

	public static long GetAvailableStorageInBytes()
	{
		return GetAvailableInternalStorageBytes();
	}
}
