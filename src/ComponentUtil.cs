/*
 * Finds Unity components on scene objects that are located by name or path, by a raycast from a
 * screen position, or by a named child of a given object. The name-based methods each start with
 * GameObject.Find, so every call searches the scene again. When the object or component is
 * missing, they return null, and most of them also log a warning.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public static class ComponentUtil
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static T GetComponent<T>(string gameObjectName) where T : Component
	{
		GameObject gameObject = GameObject.Find(gameObjectName);
		if (gameObject == null)
		{
			Debug.LogWarning("GetComponent Fail CouldNotFindGameObject : " + gameObjectName);
			return null;
		}
		// Checks the object itself first, so a component on the root wins over one on a child.
		T component = gameObject.GetComponent<T>();
		if (component != null)
		{
			return component;
		}
		// Fallback search over the object's descendants, so the returned component may sit on a
		// child rather than on the named object.
		component = gameObject.GetComponentInChildren<T>();
		if (component == null)
		{
			Debug.LogWarning("GetComponent Fail CouldNotFindComponentInGameObject : " + typeof(T).Name);
		}
		return component;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static T AddComponent<T>(string gameObjectName) where T : Component
	{
		GameObject gameObject = GameObject.Find(gameObjectName);
		if (gameObject == null)
		{
			Debug.LogWarning("GetComponent Fail CouldNotFindGameObject : " + gameObjectName);
			return null;
		}
		// Adds a new component even if one of type T is already there.
		return gameObject.AddComponent<T>();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static T AddMissingComponent<T>(string gameObjectPath) where T : Component
	{
		GameObject gameObject = GameObject.Find(gameObjectPath);
		if (gameObject == null)
		{
			Debug.LogWarning("GetComponent Fail CouldNotFindGameObject : " + gameObjectPath);
			return null;
		}
		T val = gameObject.GetComponent<T>();
		// Adds a component only when none exists, so repeated calls return the same instance.
		if (val == null)
		{
			val = gameObject.AddComponent<T>();
		}
		return val;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static T GetComponentByTouchedPos<T>(Vector3 mousePosition, float distance) where T : Component
	{
		// Needs a camera tagged MainCamera in the scene.
		Camera main = Camera.main;
		Ray ray = main.ScreenPointToRay(mousePosition);
		RaycastHit hitInfo = default(RaycastHit);
		// The ray stops at the given distance, and only the first collider it hits is checked for
		// T.
		if (Physics.Raycast(ray, out hitInfo, distance))
		{
			return hitInfo.collider.gameObject.GetComponent<T>();
		}
		return null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static T GetChildComponentByName<T>(this GameObject gObj, string childName) where T : Component
	{
		GameObject gameObject = GameObjectUtil.FindChildGameObjectByName(gObj, childName);
		// Returns null without logging when no child matches the name.
		if (gameObject == null)
		{
			return null;
		}
		return gameObject.GetComponent<T>();
	}
}
