using UnityEngine;

/// <summary>
/// The larger program's log calls: debug, warning and error lines printed through Debug.
/// </summary>
public static class Log
{
	public static void d (string message)
	{
		Debug.Log (message);
	}

	public static void w (string message)
	{
		Debug.LogWarning (message);
	}

	public static void e (string message)
	{
		Debug.LogError (message);
	}
}
