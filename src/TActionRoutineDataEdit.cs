/*
 * Holds a sub-group id with a list of editable routine items; the bool constructor starts that
 * list empty rather than null.
 */
using System;
using System.Collections.Generic;

[Serializable]
public struct TActionRoutineDataEdit
{
	public int subGroupId;

	public List<TActionRoutineItemEdit> routineItems;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public TActionRoutineDataEdit(bool flag)
	{
		subGroupId = 0;
		routineItems = new List<TActionRoutineItemEdit>();
	}
}
