/*
 * Holds a fatal skill definition: an id, a loop flag, actors and events. Copy fills an existing
 * value in place by resizing its arrays to the source lengths and copying each element through the
 * element types' Copy methods. ConvertFromEdit builds fresh arrays from the edit form, one element
 * at a time.
 */
using System;
using System.Linq;


[System.Serializable()]
public struct TFatalSkillData
{
	public int      fatalSkillId;             // 필살기ID
	public bool     loop;						// 루프여부
	public TFatalSkillActor[] charAy;						// 인원
	public TFatalSkillEvent[] eventAy;					// 이벤트

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static void Copy(ref TFatalSkillData from, ref TFatalSkillData to)
	{
		to.fatalSkillId = from.fatalSkillId;
		to.loop = from.loop;

		if(to.charAy == null)
		{
			to.charAy = new TFatalSkillActor[0];
		}
		// Array.Resize keeps old elements up to the new length, but the loop below overwrites
		// every slot. A null from.charAy throws here.
		System.Array.Resize<TFatalSkillActor>(ref to.charAy, from.charAy.Length);
		for(int i = 0; i < to.charAy.Length; i++)
		{
			// Each slot gets its own subIdAy array through the actor's Copy.
			TFatalSkillActor.Copy(ref from.charAy[i], ref to.charAy[i]);
		}

		if(to.eventAy == null)
		{
			to.eventAy = new TFatalSkillEvent[0];
		}
		System.Array.Resize<TFatalSkillEvent>(ref to.eventAy, from.eventAy.Length);
		for(int i = 0; i < to.eventAy.Length; i++)
		{
			// The event Copy is field by field, so strings and effectTargetInfo are assigned
			// rather than rebuilt.
			TFatalSkillEvent.Copy(ref from.eventAy[i], ref to.eventAy[i]);
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static TFatalSkillData ConvertFromEdit(TFatalSkillDataEdit from)
	{
		TFatalSkillData result = default(TFatalSkillData);
		result.fatalSkillId = from.fatalSkillId;
		result.loop = from.loop;

		result.charAy = new TFatalSkillActor[from.charAy.Length];
		for(int i = 0; i < result.charAy.Length; i++)
		{
			result.charAy[i] = TFatalSkillActor.ConvertFromEdit(from.charAy[i]);
		}

		result.eventAy = new TFatalSkillEvent[from.eventAy.Length];
		for(int j = 0; j < result.eventAy.Length; j++)
		{
			// The event conversion does not carry effectTargetInfo over; it sets a new
			// TSkillEffInfo(true) on every result.
			result.eventAy[j] = TFatalSkillEvent.ConvertFromEdit(from.eventAy[j]);
		}
		return result;
	}
}
