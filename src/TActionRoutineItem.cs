/*
 * Holds one action routine step in runtime form, with floats for blush, eye reflection, yandere,
 * voice start, volume and pitch, and time. Clone makes a field-for-field copy, and Convert builds
 * the integer editable form by scaling each float by 1000.
 */
using System;

public struct TActionRoutineItem
{
	public int textId;

	public byte itemType;

	public int act;

	public int emo;

	public int actA;

	public int emoA;

	public float blush;

	public float eyeReflect;

	public float yandere;

	public int voice;

	public float voiceStart;

	public float voiceVol;

	public float voicePitch;

	public float time;

	public bool isInteruptible;

	public bool isPlaying;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public TActionRoutineItem(bool flag)
	{
		textId = 0;
		itemType = 0;
		act = 0;
		emo = 0;
		actA = 0;
		emoA = 0;
		blush = 0f;
		eyeReflect = 0f;
		yandere = 0f;
		voice = 0;
		voiceStart = 0f;
		voiceVol = 1f;
		voicePitch = 1f;
		time = 0f;
		isInteruptible = true;
		isPlaying = false;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public TActionRoutineItem Clone()
	{
		// Starts from the defaulted constructor, then every field is overwritten, so the copy
		// matches the source in each field.
		TActionRoutineItem result = new TActionRoutineItem(true);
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
	public TActionRoutineItemEdit Convert()
	{
		TActionRoutineItemEdit result = new TActionRoutineItemEdit(true);
		result.textId = textId;
		result.itemType = itemType;
		result.act = act;
		result.emo = emo;
		result.actA = actA;
		result.emoA = emoA;
		// Convert.ToInt32 rounds to the nearest integer rather than truncating, so blush 0.25
		// becomes 250 and precision past three decimal places is lost; a product outside the int
		// range throws OverflowException.
		result.blush = System.Convert.ToInt32(blush * 1000f);
		result.eyeReflect = System.Convert.ToInt32(eyeReflect * 1000f);
		result.yandere = System.Convert.ToInt32(yandere * 1000f);
		result.voice = voice;
		result.voiceStart = System.Convert.ToInt32(voiceStart * 1000f);
		result.voiceVol = System.Convert.ToInt32(voiceVol * 1000f);
		result.voicePitch = System.Convert.ToInt32(voicePitch * 1000f);
		result.time = System.Convert.ToInt32(time * 1000f);
		// The flag is stored as 1 or 0; the editable form's Convert reads any value above zero
		// back as true.
		result.isInteruptible = ((!isInteruptible) ? 0 : 1);
		result.isPlaying = isPlaying;
		return result;
	}
}
