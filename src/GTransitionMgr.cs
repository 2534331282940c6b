using System.Collections;
using UnityEngine;

/// <summary>
/// Level changes: the screen fades out over fadeOutTime, the level loads, and the screen fades
/// back in over fadeInTime.
/// </summary>
public static class GTransitionMgr
{
	public static IEnumerator LoadLevelAsync(string levelName, float fadeOutTime, float fadeInTime, bool isAsync)
	{
		bool isFaded = false;
		MonoSingleton<CameraEff>.Inst.StartEff(ENewCamEffect.FadeOut, fadeOutTime, () => isFaded = true);
		while (!isFaded)
			yield return null;

		yield return Application.LoadLevelAsync(levelName);

		MonoSingleton<CameraEff>.Inst.StartEff(ENewCamEffect.FadeIn, fadeInTime, null);
	}
}
