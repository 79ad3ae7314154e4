// Stand-in for UnityEngine.Events (Unity is not on these machines): UnityAction delegates and
// UnityEvent with runtime listeners (persistent listeners are set in the editor; none here).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
	public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

	[Serializable]
	public abstract class UnityEventBase
	{
		[NonSerialized] protected readonly List<Delegate> m_Calls = new List<Delegate>();

		protected void Add(Delegate call)
		{
			m_Calls.Add(call);
		}

		protected void Remove(Delegate call)
		{
			m_Calls.Remove(call);
		}

		public void RemoveAllListeners()
		{
			m_Calls.Clear();
		}

		public int GetPersistentEventCount()
		{
			return 0;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }
		public void RemoveListener(UnityAction call) { Remove(call); }

		public void Invoke()
		{
			foreach (Delegate call in m_Calls.ToArray())
				((UnityAction)call)();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }
		public void RemoveListener(UnityAction<T0> call) { Remove(call); }

		public void Invoke(T0 arg0)
		{
			foreach (Delegate call in m_Calls.ToArray())
				((UnityAction<T0>)call)(arg0);
		}
	}

	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) { Add(call); }
		public void RemoveListener(UnityAction<T0, T1> call) { Remove(call); }

		public void Invoke(T0 arg0, T1 arg1)
		{
			foreach (Delegate call in m_Calls.ToArray())
				((UnityAction<T0, T1>)call)(arg0, arg1);
		}
	}
}
