/*
 * Extension helpers that replace one component of a transform's world or local position, local Y
 * rotation or local scale. Further helpers reparent an object, destroy, toggle or list its direct
 * children, and find a child transform by name. Each setter reads the whole vector and writes a
 * new one, because these properties return Vector3 struct copies, and assigning a single field of
 * a copy would not change the transform. Iterating a transform visits only its direct children.
 * Name lookup goes through GameObjectUtil.FindChildGameObjectByName.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class TransformUtil
{
	[MethodImpl (MethodImplOptions.NoInlining)]
	public static void SetPositionX( this Transform rootTrans, float posX )
	{
		rootTrans.position = new Vector3( posX, rootTrans.position.y, rootTrans.position.z );
	}

	[MethodImpl (MethodImplOptions.NoInlining)]
	public static void SetPositionY( this Transform rootTrans, float posY )
	{
		rootTrans.position = new Vector3( rootTrans.position.x, posY, rootTrans.position.z );
	}

	[MethodImpl (MethodImplOptions.NoInlining)]
	public static void SetPositionZ( this Transform rootTrans, float posZ )
	{
		rootTrans.position = new Vector3( rootTrans.position.x, rootTrans.position.y, posZ);
	}

	[MethodImpl (MethodImplOptions.NoInlining)]
	public static void SetLocalPositionX( this Transform rootTrans, float posX )
	{
		rootTrans.localPosition = new Vector3( posX, rootTrans.localPosition.y, rootTrans.localPosition.z );
	}

	[MethodImpl (MethodImplOptions.NoInlining)]
	public static void SetLocalPositionY( this Transform rootTrans, float posY )
	{
		rootTrans.localPosition = new Vector3( rootTrans.localPosition.x, posY, rootTrans.localPosition.z );
	}

	[MethodImpl (MethodImplOptions.NoInlining)]
	public static void SetLocalPositionZ( this Transform rootTrans, float posZ )
	{
		rootTrans.localPosition = new Vector3( rootTrans.localPosition.x, rootTrans.localPosition.y, posZ);
	}

	[MethodImpl (MethodImplOptions.NoInlining)]
	public static void SetLocalRotationY( this Transform rootTrans, float rotateY )
	{
		// The X and Z values are read back from the stored rotation, so they may differ from the
		// values first set, for example -10 reads as 350.
		rootTrans.localEulerAngles = new Vector3 (rootTrans.localEulerAngles.x, rotateY, rootTrans.localEulerAngles.z);
	}

	[MethodImpl (MethodImplOptions.NoInlining)]
	public static void SetLocalScaleX( this Transform rootTrans, float scaleX )
	{
		rootTrans.localScale = new Vector3( scaleX, rootTrans.localScale.y, rootTrans.localScale.z );
	}

	[MethodImpl (MethodImplOptions.NoInlining)]
	public static void SetLocalScaleY( this Transform rootTrans, float scaleY )
	{
		rootTrans.localScale = new Vector3( rootTrans.localScale.x, scaleY, rootTrans.localScale.z );
	}

	[MethodImpl (MethodImplOptions.NoInlining)]
	public static void SetLocalScaleZ( this Transform rootTrans, float scaleZ )
	{
		rootTrans.localScale = new Vector3( rootTrans.localScale.x, rootTrans.localScale.y, scaleZ);
	}

	[MethodImpl (MethodImplOptions.NoInlining)]
	public static void SetParent(this GameObject rootObj, GameObject parentObj)
	{
		// Captures the world scale before the parent changes.
		Vector3 oriLossScale = rootObj.transform.lossyScale;

		rootObj.transform.parent = parentObj.transform;

		// The old world scale becomes the local scale, so the visual size is kept only under a
		// parent with a world scale of 1. For example, a world scale of 2 under a parent scaled
		// 0.5 ends up with a world scale of 1.
		rootObj.transform.localScale = oriLossScale;
	}

	[MethodImpl (MethodImplOptions.NoInlining)]
	public static void CleanAllChild( this GameObject rootObj )
	{
		foreach( Transform childT in rootObj.transform ){
			// Destroy is deferred to the end of the frame, so this loop still sees every child.
			// Code later in the same frame also still sees them.
			GameObject.Destroy (childT.gameObject);
		}
	}

	[MethodImpl (MethodImplOptions.NoInlining)]
	public static void SetChildActive( this GameObject rootObj, Boolean isShow )
	{
		foreach( Transform childT in rootObj.transform ){
			// Skips children already in the requested state.
			if( childT.gameObject.activeSelf == isShow ){
				continue;
			}
			childT.gameObject.SetActive( isShow );
		}
	}

	[MethodImpl (MethodImplOptions.NoInlining)]
	public static List<GameObject> GetAllChild( this GameObject rootObj, Boolean onlyOpened = false )
	{
		List<GameObject> resultList = new List<GameObject>();
		foreach( Transform childT in rootObj.transform ){

			if( onlyOpened ){
				// activeSelf ignores ancestors, so a child that is active under an inactive root
				// still counts as opened.
				if (childT.gameObject.activeSelf) {
					resultList.Add( childT.gameObject );
				}
			} else {
				resultList.Add( childT.gameObject );

			}
				
		}
		return resultList;
	}

	[MethodImpl (MethodImplOptions.NoInlining)]
	public static Transform GetChildTransByName( this Transform rootTrans, string childName )
	{
		// The search also matches rootTrans itself and inactive descendants, and gives null when
		// nothing matches.
		GameObject childObj = GameObjectUtil.FindChildGameObjectByName( rootTrans.gameObject, childName );
		return childObj != null ? childObj.transform : null;
	}
}
