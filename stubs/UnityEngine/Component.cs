// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (Unity is not on these machines):
// the lifecycle messages (Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable,
// OnDestroy) found by name as Unity does, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject
		{
			get { return m_GameObject; }
		}

		public Transform transform
		{
			get { return m_GameObject.m_Transform; }
		}

		public override string name
		{
			get { return m_GameObject != null ? m_GameObject.name : base.name; }
			set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; }
		}

		public string tag
		{
			get { return m_GameObject.tag; }
			set { m_GameObject.tag = value; }
		}

		public bool CompareTag(string tag)
		{
			return m_GameObject.CompareTag(tag);
		}

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public bool TryGetComponent<T>(out T component) { return m_GameObject.TryGetComponent(out component); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public void GetComponents<T>(List<T> results) { m_GameObject.GetComponents(results); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { m_GameObject.GetComponentsInChildren(includeInactive, results); }
		public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInParent<T>(includeInactive); }

		internal virtual void OnBecameActive()
		{
		}

		internal virtual void OnBecameInactive()
		{
		}

		internal override void DestroyNow()
		{
			if (m_Destroyed)
				return;
			if (this is Transform)
			{
				m_GameObject.DestroyNow();
				return;
			}
			if (m_GameObject.activeInHierarchy)
				OnBecameInactive();
			OnDestroyed();
			m_GameObject.RemoveComponent(this);
			base.DestroyNow();
		}

		internal virtual void OnDestroyed()
		{
		}
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				if (m_GameObject == null || !m_GameObject.activeInHierarchy)
					return;
				if (value)
					OnBecameActive();
				else
					OnEnabledLost();
			}
		}

		public bool isActiveAndEnabled
		{
			get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; }
		}

		internal virtual void OnEnabledLost()
		{
		}
	}

	public class MonoBehaviour : Behaviour
	{
		// The messages a script type answers, found once per type.
		internal sealed class Messages
		{
			public MethodInfo Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy, OnApplicationQuit, OnTriggerEnter, OnTriggerExit, OnCollisionEnter;
			static readonly Dictionary<Type, Messages> s_Cache = new Dictionary<Type, Messages>();

			public static Messages Of(Type type)
			{
				if (s_Cache.TryGetValue(type, out Messages m))
					return m;
				m = new Messages();
				foreach (FieldInfo field in typeof(Messages).GetFields())
					field.SetValue(m, Find(type, field.Name, field.Name.StartsWith("OnTrigger") ? new[] { typeof(Collider) } : field.Name.StartsWith("OnCollision") ? new[] { typeof(Collision) } : Type.EmptyTypes));
				s_Cache[type] = m;
				return m;
			}

			static MethodInfo Find(Type type, string name, Type[] parameters)
			{
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					MethodInfo method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameters, null);
					if (method != null)
						return method;
				}
				return null;
			}
		}

		internal Messages m_Messages;
		internal bool m_Awoken;
		internal bool m_Started;
		internal bool m_EnableSent;

		internal Messages messages
		{
			get { return m_Messages ?? (m_Messages = Messages.Of(GetType())); }
		}

		internal override void OnBecameActive()
		{
			if (!m_Awoken)
			{
				m_Awoken = true;
				Engine.s_Behaviours.Add(this);
				Send(messages.Awake);
				if (m_Destroyed || !m_GameObject.activeInHierarchy)
					return;
			}
			if (enabled && !m_EnableSent)
			{
				m_EnableSent = true;
				Send(messages.OnEnable);
			}
		}

		internal override void OnBecameInactive()
		{
			Engine.StopCoroutines(this, null);
			OnEnabledLost();
		}

		internal override void OnEnabledLost()
		{
			if (!m_EnableSent)
				return;
			m_EnableSent = false;
			Send(messages.OnDisable);
		}

		internal override void OnDestroyed()
		{
			Engine.StopCoroutines(this, null);
			Engine.CancelInvokes(this, null);
			if (m_Awoken)
				Send(messages.OnDestroy);
			Engine.s_Behaviours.Remove(this);
		}

		internal object Send(MethodInfo method)
		{
			if (method == null)
				return null;
			try
			{
				return method.Invoke(this, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException, this);
				return null;
			}
		}

		internal void RunStart()
		{
			m_Started = true;
			if (Send(messages.Start) is IEnumerator routine)
				StartCoroutine(routine);
		}

		// ---- coroutines ----------------------------------------------------------------------

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
				throw new NullReferenceException("routine is null");
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!", this);
				return null;
			}
			return Engine.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo method = FindMethod(methodName);
			if (method == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!", this);
				return null;
			}
			object routine = method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
			return routine is IEnumerator e ? Engine.StartCoroutine(this, e, methodName) : null;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
				routine.Stop();
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Engine.StopCoroutines(this, c => c.m_Root == routine);
		}

		public void StopCoroutine(string methodName)
		{
			Engine.StopCoroutines(this, c => c.m_MethodName == methodName);
		}

		public void StopAllCoroutines()
		{
			Engine.StopCoroutines(this, null);
		}

		// ---- Invoke --------------------------------------------------------------------------

		public void Invoke(string methodName, float time)
		{
			InvokeRepeating(methodName, time, 0f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			MethodInfo method = FindMethod(methodName);
			if (method == null)
			{
				Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.", this);
				return;
			}
			Engine.s_Invokes.Add(new Engine.Invocation { m_Target = this, m_Method = method, m_Time = Time.time + time, m_Repeat = repeatRate });
		}

		public void CancelInvoke()
		{
			Engine.CancelInvokes(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			Engine.CancelInvokes(this, methodName);
		}

		public bool IsInvoking(string methodName)
		{
			return Engine.s_Invokes.Exists(i => i.m_Target == this && i.m_Method.Name == methodName);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}

		MethodInfo FindMethod(string methodName)
		{
			for (Type t = GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == methodName && m.GetParameters().Length <= 1)
						return m;
			return null;
		}
	}
}
