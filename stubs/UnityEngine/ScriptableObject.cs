// Stand-in for UnityEngine.ScriptableObject (Unity is not on these machines): created with its
// serialized fields filled as Unity's serializer would, then Awake and OnEnable; loaded assets get
// their data before Awake.
using System;
using System.Reflection;
using UnityEngine.Serialization;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			return Create(type, null);
		}

		internal static ScriptableObject Create(Type type, Action<ScriptableObject> fill)
		{
			ScriptableObject asset = (ScriptableObject)Activator.CreateInstance(type, true);
			SerializedFields.FillNulls(asset);
			fill?.Invoke(asset);
			Engine.s_Assets.Add(asset);
			asset.Send("Awake");
			asset.Send("OnEnable");
			return asset;
		}

		internal static ScriptableObject CloneAsset(ScriptableObject original)
		{
			ScriptableObject copy = Create(original.GetType(), c => CopySerializedFields(original, c, new System.Collections.Generic.Dictionary<Object, Object>()));
			copy.name = original.name + "(Clone)";
			return copy;
		}

		void Send(string message)
		{
			for (Type t = GetType(); t != null && t != typeof(ScriptableObject); t = t.BaseType)
			{
				MethodInfo method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (method == null)
					continue;
				try
				{
					method.Invoke(this, null);
				}
				catch (TargetInvocationException e)
				{
					Debug.LogException(e.InnerException, this);
				}
				return;
			}
		}

		internal override void DestroyNow()
		{
			if (m_Destroyed)
				return;
			Send("OnDisable");
			Send("OnDestroy");
			Engine.s_Assets.Remove(this);
			base.DestroyNow();
		}
	}
}
