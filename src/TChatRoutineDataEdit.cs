/*
 * Links an id and a character id to lists of editable coordinate data and action routine groups;
 * the bool constructor sets both lists to new empty lists.
 */
using System;
using System.Collections.Generic;

[Serializable]
public struct TChatRoutineDataEdit
{
	public int id;

	public int charId;

	public List<TChatCharCoordDataEdit> coordList;

	public List<TActionRoutineDataEdit> actionList;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public TChatRoutineDataEdit(bool flag)
	{
		id = 0;
		charId = 0;
		coordList = new List<TChatCharCoordDataEdit>();
		actionList = new List<TActionRoutineDataEdit>();
	}
}
