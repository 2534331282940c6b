// Stand-in for UnityEngine.MonoBehaviour: the script base, with its lifecycle, coroutines and Invoke.
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken, m_Started, m_OnEnableCalled;

		public static void print(object message) { Debug.Log(message); }

		// The object became active in the hierarchy (or this was added to an active one).
		internal void Activate()
		{
			if (!m_Awoken)
			{
				m_Awoken = true;
				PlayerLoop.Call(this, "Awake");
				if (m_Destroyed) return;
			}
			RefreshEnabled();
		}

		// Calls OnEnable/OnDisable when enabled and active together change.
		internal void RefreshEnabled()
		{
			bool on = m_Awoken && !m_Destroyed && m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy;
			if (on == m_OnEnableCalled) return;
			m_OnEnableCalled = on;
			PlayerLoop.Call(this, on ? "OnEnable" : "OnDisable");
		}

		// The object left the active hierarchy: OnDisable, and its coroutines stop.
		internal void Deactivate()
		{
			RefreshEnabled();
			PlayerLoop.StopCoroutines(this);
		}

		internal void TearDown()
		{
			if (m_OnEnableCalled)
			{
				m_OnEnableCalled = false;
				PlayerLoop.Call(this, "OnDisable");
			}
			if (m_Awoken) PlayerLoop.Call(this, "OnDestroy");
			PlayerLoop.StopCoroutines(this);
			CancelInvoke();
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (m_GameObject == null || !m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			return PlayerLoop.Start(new Coroutine(this, routine));
		}

		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.m_Done = true; }

		public void Invoke(string methodName, float time) { PlayerLoop.AddInvoke(this, methodName, time); }

		public void CancelInvoke() { PlayerLoop.CancelInvokes(this); }
	}
}
