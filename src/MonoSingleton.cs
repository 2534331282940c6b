using UnityEngine;

/// <summary>
/// Singleton base: Inst finds or creates the object on first use.
/// </summary>
/// <typeparam name="T"></typeparam>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour {

	private static T mInst = null;

	public static T Inst {
		get {
			if (mInst == null) {
				// A plain MonoBehaviour (Main) is the one already in the scene. A singleton class
				// always builds its own object, since an old one may still wait for its Destroy.
				if (!typeof(MonoSingleton<T>).IsAssignableFrom (typeof(T))) {
					mInst = FindObjectOfType<T> ();
				}
				if (mInst == null) {
					var go = new GameObject (typeof(T).Name);
					mInst = go.AddComponent<T> ();
				}
				var singleton = mInst as MonoSingleton<T>;
				if (singleton != null) {
					singleton.Init ();
				}
			}
			return mInst;
		}
	}

	public static bool IsExist {
		get { return mInst != null; }
	}

	public static void DestroyInst() {
		if (mInst != null) {
			Destroy (mInst.gameObject);
		}
		mInst = null;
	}

	public virtual string ResName {
		get { return typeof(T).Name; }
	}

	protected virtual void Init() {
	}

	protected virtual void OnDestroy() {
		if (mInst == this) {
			mInst = null;
		}
	}
}
