/*
 * Holds a resource name, a list of names and a callback that receives a MecanimController, all set
 * once by the constructor.
 */
using System.Collections.Generic;
using UnityEngine;

public class NeededInfo
{
	public string ResName;

	public List<string> NameList;

	public System.Action<MecanimController> CallBack;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public NeededInfo(string resName, List<string> nameList, System.Action<MecanimController> callBack)
	{
		ResName = resName;
		NameList = nameList;
		CallBack = callBack;
	}
}
