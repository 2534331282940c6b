// Stand-in for UnityEngine.Component and UnityEngine.Behaviour: a part attached to a GameObject.
using System;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public class Component : Object
	{
		// The object being built by AddComponent, so that gameObject is set already in the constructor.
		[ThreadStatic] internal static GameObject s_Adding;
		internal GameObject m_GameObject;

		public Component() { m_GameObject = s_Adding; s_Adding = null; }

		public GameObject gameObject { get { return m_GameObject; } }

		public Transform transform { get { return m_GameObject?.transform; } }

		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

		/// <summary>
		/// An undefined tag just compares false here, unlike Unity, which throws.
		/// </summary>
		public bool CompareTag(string tag) { return m_GameObject.tag == tag; }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }

		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }

		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }

		public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }

		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

		public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }

		public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }


		// Removes this component now, with OnDisable/OnDestroy for scripts.
		internal virtual void DestroyNow()
		{
			if (m_Destroyed) return;
			if (this is MonoBehaviour mb) mb.TearDown();
			m_Destroyed = true;
			m_GameObject?.m_Components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (this is MonoBehaviour mb) mb.RefreshEnabled();
			}
		}

		public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; } }
	}
}
