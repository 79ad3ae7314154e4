// Stand-in for UnityEngine.Events (Unity is not on these machines): UnityAction delegates and
// UnityEvent with runtime listeners and persistent ones (m_PersistentCalls, as a data file wires them).
using System;
using System.Collections.Generic;
using System.Reflection;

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
		[SerializeField] PersistentCallGroup m_PersistentCalls = new PersistentCallGroup();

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
			return m_PersistentCalls.m_Calls.Count;
		}

		protected void InvokePersistent(params object[] args)
		{
			foreach (PersistentCall call in m_PersistentCalls.m_Calls.ToArray())
				call.Invoke(args);
		}
	}

	[Serializable]
	public class PersistentCallGroup
	{
		public List<PersistentCall> m_Calls = new List<PersistentCall>();
	}

	[Serializable]
	public class ArgumentCache
	{
		public Object m_ObjectArgument;
		public int m_IntArgument;
		public float m_FloatArgument;
		public string m_StringArgument = "";
		public bool m_BoolArgument;
	}

	// A public method (no argument, the event's own, or the stored one) of the first component on the target's GameObject that has it.
	[Serializable]
	public class PersistentCall
	{
		public Object m_Target;
		public string m_MethodName = "";
		public ArgumentCache m_Arguments = new ArgumentCache();

		internal void Invoke(object[] args)
		{
			if (!m_Target)
				return;
			GameObject go = m_Target as GameObject ?? (m_Target as Component)?.gameObject;
			// This stub searches every component on the target's GameObject and runs the first
			// with a matching public method, whereas Unity binds a persistent call to the one
			// target object and method it stores.
			object[] targets = go != null ? (object[])go.GetComponents<Component>() : new object[] { m_Target };
			foreach (object target in targets)
				foreach (MethodInfo method in target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
				{
					ParameterInfo[] ps = method.GetParameters();
					if (method.Name != m_MethodName || ps.Length > 1)
						continue;
					if (ps.Length == 0)
						method.Invoke(target, null);
					else
					{
						Type t = ps[0].ParameterType;
						// This stub chooses the argument by parameter type, taking the event's own
						// value first, whereas Unity chooses it by the mode stored with the call.
						object arg = args.Length == 1 && t.IsInstanceOfType(args[0]) ? args[0] : t == typeof(int) ? m_Arguments.m_IntArgument : t == typeof(float) ? m_Arguments.m_FloatArgument : t == typeof(bool) ? m_Arguments.m_BoolArgument : t == typeof(string) ? (object)m_Arguments.m_StringArgument : m_Arguments.m_ObjectArgument;
						method.Invoke(target, new[] { arg });
					}
					return;
				}
			Debug.LogError("No method " + m_MethodName + " on " + m_Target.name);
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }
		public void RemoveListener(UnityAction call) { Remove(call); }

		public void Invoke()
		{
			InvokePersistent();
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
			InvokePersistent(arg0);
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
			InvokePersistent(arg0, arg1);
			foreach (Delegate call in m_Calls.ToArray())
				((UnityAction<T0, T1>)call)(arg0, arg1);
		}
	}
}
