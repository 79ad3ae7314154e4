// Stand-in for the field rules of Unity's serializer (Unity is not on these machines): which fields it keeps, and the blanks it fills in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.Serialization
{
	internal static class SerializedFields
	{
		internal const int MaxDepth = 10;
		static readonly Dictionary<Type, List<FieldInfo>> cache = new Dictionary<Type, List<FieldInfo>>();

		internal static List<FieldInfo> Of(Type type)
		{
			lock (cache)
			{
				if (cache.TryGetValue(type, out List<FieldInfo> known))
					return known;
			}
			var chain = new List<Type>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
				chain.Insert(0, t);
			var fields = new List<FieldInfo>();
			foreach (Type t in chain)
			{
				// The stand-in's own components keep their state in [SerializeField] fields only.
				bool standIn = t.Assembly == typeof(Object).Assembly && IsObjectType(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && ((f.IsPublic && !standIn) || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType))
						fields.Add(f);
				}
			}
			lock (cache)
				cache[type] = fields;
			return fields;
		}

		internal static void FillNulls(object target)
		{
			if (target == null)
				return;
			foreach (FieldInfo f in Of(target.GetType()))
				f.SetValue(target, Filled(f.FieldType, f.GetValue(target), 1));
		}

		static object Filled(Type type, object value, int depth)
		{
			if (type.IsPrimitive || type.IsEnum || IsObjectType(type))
				return value;
			if (type == typeof(string))
				return value ?? "";
			Type element = ElementType(type);
			if (element != null)
			{
				if (value == null)
					return type.IsArray ? Array.CreateInstance(element, 0) : Create(type);
				if (!element.IsPrimitive && !element.IsEnum && !IsObjectType(element))
				{
					IList list = (IList)value;
					for (int i = 0; i < list.Count; i++)
						list[i] = Filled(element, list[i], depth + 1);
				}
				return value;
			}
			if (value == null)
				value = Create(type);
			if (depth < MaxDepth)
			{
				foreach (FieldInfo f in Of(type))
					f.SetValue(value, Filled(f.FieldType, f.GetValue(value), depth + 1));
			}
			return value;
		}

		internal static bool IsObjectType(Type type)
		{
			return typeof(UnityEngine.Object).IsAssignableFrom(type);
		}

		// T[] or List<T>: T; anything else: null.
		internal static Type ElementType(Type type)
		{
			if (type.IsSZArray)
				return type.GetElementType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
				return type.GetGenericArguments()[0];
			return null;
		}

		internal static bool IsSerializable(Type type)
		{
			Type element = ElementType(type);
			if (element != null)
				return ElementType(element) == null && IsSerializableValue(element);
			return IsSerializableValue(type);
		}

		static bool IsSerializableValue(Type type)
		{
			if (type.IsPrimitive)
				return type != typeof(IntPtr) && type != typeof(UIntPtr);
			if (type == typeof(string) || type.IsEnum || IsObjectType(type))
				return true;
			if (type.IsArray || type.IsInterface || type.IsAbstract || type.IsPointer || type.ContainsGenericParameters || typeof(Delegate).IsAssignableFrom(type))
				return false;
			string ns = type.Namespace ?? "";
			if (ns == "System" || ns.StartsWith("System."))
				return false;
			return type.IsDefined(typeof(SerializableAttribute), false) || (type.IsValueType && ns == "UnityEngine");
		}

		internal static object Create(Type type)
		{
			try
			{
				return Activator.CreateInstance(type, true);
			}
			catch (MissingMethodException)
			{
				return RuntimeHelpers.GetUninitializedObject(type);
			}
		}
	}
}
