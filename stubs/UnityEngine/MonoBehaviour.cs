// Stand-in for UnityEngine.MonoBehaviour: the script base, with its lifecycle, coroutines and Invoke.
using System;
using System.Collections;
using System.Reflection;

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
			StopAllCoroutines();
		}

		internal void TearDown()
		{
			if (m_OnEnableCalled)
			{
				m_OnEnableCalled = false;
				PlayerLoop.Call(this, "OnDisable");
			}
			if (m_Awoken) PlayerLoop.Call(this, "OnDestroy");
			StopAllCoroutines();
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
			return PlayerLoop.Start(new Coroutine(this, routine, null));
		}

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = PlayerLoop.FindMethod(GetType(), methodName, value != null);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { value });
			Coroutine c = StartCoroutine(routine);
			if (c != null) c.m_MethodName = methodName;
			return c;
		}

		public void StopCoroutine(IEnumerator routine) { PlayerLoop.StopCoroutines(this, c => c.m_Routine == routine); }

		public void StopCoroutine(Coroutine routine) { PlayerLoop.StopCoroutines(this, c => c == routine); }

		public void StopCoroutine(string methodName) { PlayerLoop.StopCoroutines(this, c => c.m_MethodName == methodName); }

		public void StopAllCoroutines() { PlayerLoop.StopCoroutines(this, c => true); }

		public void Invoke(string methodName, float time) { PlayerLoop.AddInvoke(this, methodName, time, -1f); }

		public void InvokeRepeating(string methodName, float time, float repeatRate) { PlayerLoop.AddInvoke(this, methodName, time, repeatRate); }

		public void CancelInvoke() { PlayerLoop.CancelInvokes(this, null); }

		public void CancelInvoke(string methodName) { PlayerLoop.CancelInvokes(this, methodName); }

		public bool IsInvoking(string methodName) { return PlayerLoop.IsInvoking(this, methodName); }
	}
}
