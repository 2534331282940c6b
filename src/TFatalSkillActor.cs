/*
 * Holds one skill participant: a character id plus an array of sub ids. Values come from the flag
 * constructor, a deep Copy or a conversion from the edit form.
 */
using System;
using System.Linq;

[System.Serializable()]
public struct TFatalSkillActor
{
	public ushort     charId;      // 캐릭터의 ID
	public ushort[]   subIdAy;     // 서브 ID

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public TFatalSkillActor(bool iFlag)
	{
		charId = 0;
		subIdAy = new ushort[0];
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static void Copy(ref TFatalSkillActor from, ref TFatalSkillActor to)
	{
		to.charId = from.charId;
		// A new array is allocated, so later writes to the copy's sub ids leave the source
		// untouched.
		to.subIdAy = new ushort[from.subIdAy.Length];
		for(int i = 0; i < to.subIdAy.Length; i++)
		{
			to.subIdAy[i] = from.subIdAy[i];
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static TFatalSkillActor ConvertFromEdit(TFatalSkillActorEdit iData)
	{
		TFatalSkillActor result = default(TFatalSkillActor);
		// Convert.ToUInt16 throws if a value falls outside 0..65535, for example 70000 or -1.
		result.charId = System.Convert.ToUInt16(iData.charId);
		result.subIdAy = new ushort[iData.subIdAy.Length];
		for(int i = 0; i < result.subIdAy.Length; i++)
		{
			result.subIdAy[i] = System.Convert.ToUInt16(iData.subIdAy[i]);
		}
		return result;
	}
}
