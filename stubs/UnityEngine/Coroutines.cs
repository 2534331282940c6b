// Stand-in for Unity's coroutine types: Coroutine and the yield instructions it waits on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	// Yielded values that are IEnumerators are run inline: they wait while MoveNext returns true.
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current { get { return null; } }

		public bool MoveNext() { return keepWaiting; }

		public virtual void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float m_WaitUntilTime;

		public WaitForSecondsRealtime(float time) { m_WaitUntilTime = Time.realtimeSinceStartup + time; }

		public override bool keepWaiting { get { return Time.realtimeSinceStartup < m_WaitUntilTime; } }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		Func<bool> m_Predicate;

		public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }

		public override bool keepWaiting { get { return !m_Predicate(); } }
	}

	// A running coroutine: a stack of enumerators (nested ones run inline) and what the top one waits on.
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal bool m_Done;
		readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		object m_Wait;
		int m_WaitFrame;
		float m_WaitUntil;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_Owner = owner;
			m_Stack.Push(routine);
		}

		internal bool waitsForEndOfFrame { get { return m_Wait is WaitForEndOfFrame; } }

		internal bool WaitsFor(Coroutine c) { return m_Wait == c; }

		// Whether what the coroutine waits on is over (end-of-frame waits are resumed by the loop itself).
		internal bool Ready()
		{
			if (m_Wait is WaitForEndOfFrame) return false;
			if (Time.frameCount <= m_WaitFrame) return false;
			if (m_Wait is WaitForSeconds) return Time.time >= m_WaitUntil;
			if (m_Wait is Coroutine c) return c.m_Done;
			return true;
		}

		// Runs the coroutine up to its next yield.
		internal void Step()
		{
			while (m_Stack.Count > 0)
			{
				IEnumerator top = m_Stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					m_Done = true;
					return;
				}
				if (m_Done) return;
				if (!more)
				{
					m_Stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested)
				{
					m_Stack.Push(nested);
					continue;
				}
				m_Wait = y;
				m_WaitFrame = Time.frameCount;
				if (y is WaitForSeconds ws) m_WaitUntil = Time.time + ws.m_Seconds;
				return;
			}
			m_Done = true;
			PlayerLoop.ResumeWaiters(this);
		}
	}
}
