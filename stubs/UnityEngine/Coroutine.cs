// Stand-in for Unity's coroutines and yield instructions (Unity is not on these machines): a
// coroutine runs at once to its first yield, then resumes as its yield says (next frame after
// Update, after seconds of scaled or real time, at end of frame, after FixedUpdate, when a
// condition holds, when a nested routine, coroutine or AsyncOperation is done).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public virtual void Reset()
		{
		}
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float m_Until;

		public WaitForSecondsRealtime(float time)
		{
			m_Until = Time.realtimeSinceStartup + time;
		}

		public override bool keepWaiting
		{
			get { return Time.realtimeSinceStartup < m_Until; }
		}
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;

		public WaitUntil(Func<bool> predicate)
		{
			m_Predicate = predicate;
		}

		public override bool keepWaiting
		{
			get { return !m_Predicate(); }
		}
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;

		public WaitWhile(Func<bool> predicate)
		{
			m_Predicate = predicate;
		}

		public override bool keepWaiting
		{
			get { return m_Predicate(); }
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		bool m_IsDone;
		public float progress { get; internal set; }
		public int priority { get; set; }
		public bool allowSceneActivation { get; set; } = true;
		public event Action<AsyncOperation> completed;

		public bool isDone
		{
			get { return m_IsDone; }
		}

		internal void Complete()
		{
			if (m_IsDone)
				return;
			m_IsDone = true;
			progress = 1f;
			completed?.Invoke(this);
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Phase
		{
			Update,
			FixedUpdate,
			EndOfFrame
		}

		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Root;
		internal readonly string m_MethodName;
		internal bool m_Done;
		readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		object m_Wait;
		float m_WaitUntil;
		int m_WaitFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			m_Owner = owner;
			m_Root = routine;
			m_MethodName = methodName;
			m_Stack.Push(routine);
		}

		internal void Stop()
		{
			m_Done = true;
			m_Stack.Clear();
		}

		internal bool IsReady(Phase phase)
		{
			object wait = m_Wait;
			if (wait is WaitForEndOfFrame)
				return phase == Phase.EndOfFrame;
			if (wait is WaitForFixedUpdate)
				return phase == Phase.FixedUpdate;
			if (phase != Phase.Update || Time.frameCount <= m_WaitFrame)
				return false;
			if (wait is WaitForSeconds)
				return Time.time >= m_WaitUntil;
			if (wait is Coroutine other)
				return other.m_Done;
			if (wait is AsyncOperation operation)
				return operation.isDone;
			return true;
		}

		// Runs the routine on until its next wait; nested routines run at once, as in Unity.
		internal void Advance()
		{
			m_Wait = null;
			while (m_Stack.Count > 0 && !m_Done)
			{
				IEnumerator top = m_Stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e, m_Owner);
					Stop();
					return;
				}
				if (m_Done)
					return; // the routine's own step stopped it (e.g. deactivated its object)
				if (!more)
				{
					m_Stack.Pop();
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested)
				{
					m_Stack.Push(nested);
					continue;
				}
				m_Wait = current;
				m_WaitFrame = Time.frameCount;
				if (current is WaitForSeconds seconds)
					m_WaitUntil = Time.time + seconds.m_Seconds;
				return;
			}
			m_Done = true;
		}
	}
}
