using System.Collections;
using UnityEngine;

/// <summary>
/// Level transitions. The whole game runs in its one scene, the stage map included, so a level
/// "load" has nothing to load: it only lets the current frame finish before the caller goes on.
/// </summary>
public static class GTransitionMgr
{
	public static IEnumerator LoadLevelAsync(string levelName, float fadeOutTime, float fadeInTime, bool isAsync)
	{
		yield return null;
	}
}
