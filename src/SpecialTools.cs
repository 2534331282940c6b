using UnityEngine;

/// <summary>
/// Shared helpers for coroutines.
/// </summary>
public static class SpecialTools
{
	public static WaitForSeconds GetWaitForSeconds(float seconds)
	{
		return new WaitForSeconds(seconds);
	}
}
