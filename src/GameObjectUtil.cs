/*
 * Extension helpers that build slash-separated names from a GameObject's transform parents, find
 * descendants by name or by path, change active state only when it differs, and read a trailing
 * number from an object's name. The lookups walk the array from GetComponentsInChildren, which
 * includes the starting object's own transform, so the starting object itself can match.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class GameObjectUtil
{
	[MethodImpl (MethodImplOptions.NoInlining)]
	public static String GetPathName( this GameObject g ){
		if (g.transform.parent == null) {
			return g.name;
		}
		// Only the direct parent is prefixed, so "Root/Panel/Button" gives "Panel/Button".
		return g.transform.parent.name + "/" + g.name;
	}

	[MethodImpl (MethodImplOptions.NoInlining)]
	public static String GetFullPathName( this GameObject g ){
		if (g.transform.parent == null) {
			return g.name;
		}
		// Recurses up to the root, giving "Root/Panel/Button".
		return g.transform.parent.gameObject.GetFullPathName() + "/" + g.name;
	}

	[MethodImpl (MethodImplOptions.NoInlining)]
	public static GameObject FindBoxInChildGameObjectByName(GameObject parent)
	{
		// Without the true flag, inactive objects are skipped, and the first "UIBox" in walk order
		// wins.
		Transform[] childT = parent.GetComponentsInChildren<Transform>();
		foreach( Transform _t in childT ){
			
			if( _t.name == "UIBox" ){
				return _t.gameObject;
			}
		}
		return null;
	}

	[MethodImpl (MethodImplOptions.NoInlining)]
	public static GameObject FindChildGameObjectByName(this GameObject parent, string name)
	{
		// The first part of a nested path ("A/B") is searched in all children; the rest is a path under it.
		int slash = name.IndexOf('/');
		string first = slash < 0 ? name : name.Substring(0, slash);
		// The true flag includes inactive objects in both passes.
		Transform[] childT = parent.GetComponentsInChildren<Transform>(true);
		foreach( Transform _t in childT ){
			if( _t.name == first ){
				if( slash < 0 ){
					return _t.gameObject;
				}
				// For "Panel/Button", each object named Panel is tried in turn until one has
				// "Button" beneath it.
				Transform sub = _t.Find(name.Substring(slash + 1));
				if( sub != null ){
					return sub.gameObject;
				}
			}
		}
		// Else a path under the object or under one of its children.
		foreach( Transform _t in childT ){
			Transform found = _t.Find(name);
			if( found != null ){
				return found.gameObject;
			}
		}
		return null;
	}

	[MethodImpl (MethodImplOptions.NoInlining)]
	public static void SetGobjActive(this GameObject gObj, Boolean isActive )
	{
		if (gObj != null) {
			// Skips the SetActive call when the object is already in the requested state.
			if (gObj.activeSelf != isActive) {
				gObj.SetActive( isActive );
			}
		}
	}

	[MethodImpl (MethodImplOptions.NoInlining)]
	public static int GetIDFromObjName(this GameObject gObj){
		Int32 _tempInt;
		String[] s = gObj.name.Split('_');
		if (s != null) {
			if (s.Length > 0) {
				// "Item_12" gives 12, while "Item" or "Item_x" falls through to -1.
				if (Int32.TryParse (s[s.Length - 1], out _tempInt)) {
					return _tempInt;
				}
			}
		}
		return -1;
	}
}
