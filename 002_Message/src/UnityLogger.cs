using UnityEngine;

/// <summary>
/// Turns on Unity's logger, so the Debug.Log lines of the game are written.
/// </summary>
public class UnityLogger
{
	public static void Init()
	{
		Debug.unityLogger.logEnabled = true;
	}
}
