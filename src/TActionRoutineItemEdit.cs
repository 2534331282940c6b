/*
 * Holds the serializable, integer-only form of one routine step, where each fractional value is
 * kept in thousandths and the interrupt flag is an int. Convert rebuilds the runtime form by
 * dividing by 1000, which undoes the runtime type's Convert, and Clone copies the numeric fields
 * and isPlaying into a new value.
 */
using System;

[Serializable]
public struct TActionRoutineItemEdit
{
	public int textId;

	public int itemType;

	public int act;

	public int emo;

	public int actA;

	public int emoA;

	public int blush;

	public int eyeReflect;

	public int yandere;

	public int voice;

	public int voiceStart;

	public int voiceVol;

	public int voicePitch;

	public int time;

	public int isInteruptible;

	public bool isPlaying;

	public string ps;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public TActionRoutineItemEdit(bool flag)
	{
		textId = 0;
		itemType = 0;
		act = 0;
		emo = 0;
		actA = 0;
		emoA = 0;
		blush = 0;
		eyeReflect = 0;
		yandere = 0;
		voice = 0;
		voiceStart = 0;
		voiceVol = 1000;
		voicePitch = 1000;
		time = 0;
		isInteruptible = 0;
		isPlaying = false;
		ps = string.Empty;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public TActionRoutineItemEdit Clone()
	{
		TActionRoutineItemEdit result = new TActionRoutineItemEdit(true);
		result.textId = textId;
		result.itemType = itemType;
		result.act = act;
		result.emo = emo;
		result.actA = actA;
		result.emoA = emoA;
		result.blush = blush;
		result.eyeReflect = eyeReflect;
		result.yandere = yandere;
		result.voice = voice;
		result.voiceStart = voiceStart;
		result.voiceVol = voiceVol;
		result.voicePitch = voicePitch;
		result.time = time;
		result.isInteruptible = isInteruptible;
		result.isPlaying = isPlaying;
		return result;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public TActionRoutineItem Convert()
	{
		TActionRoutineItem result = new TActionRoutineItem(true);
		result.textId = textId;
		// Convert.ToByte throws OverflowException when itemType is below 0 or above 255, so stored
		// values must stay in byte range.
		result.itemType = System.Convert.ToByte(itemType);
		result.act = act;
		result.emo = emo;
		result.actA = actA;
		result.emoA = emoA;
		// An int divided by a float gives a float, so blush 250 becomes 0.25 and voiceVol 1000
		// becomes 1.
		result.blush = blush / 1000f;
		result.eyeReflect = eyeReflect / 1000f;
		result.yandere = yandere / 1000f;
		result.voice = voice;
		result.voiceStart = voiceStart / 1000f;
		result.voiceVol = voiceVol / 1000f;
		result.voicePitch = voicePitch / 1000f;
		result.time = time / 1000f;
		// Any positive value means true, while zero and negative values mean false.
		result.isInteruptible = isInteruptible > 0;
		result.isPlaying = isPlaying;
		return result;
	}
}
