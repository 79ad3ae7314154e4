// Stand-in for UnityEngine.Shader, Material and MaterialPropertyBlock (Unity is not on these machines): property ids by name, and the property values (per material, per block, global) kept and given back; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
		static readonly Dictionary<int, object> s_Globals = new Dictionary<int, object>();

		Shader()
		{
		}

		/// <summary>
		/// Any name yields a shader here, made on first request and cached by name, unlike Unity,
		/// whose Shader.Find returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			if (!s_Shaders.TryGetValue(name, out Shader shader))
				s_Shaders[name] = shader = new Shader { name = name };
			return shader;
		}

		public static int PropertyToID(string name)
		{
			if (!s_Ids.TryGetValue(name, out int id))
				s_Ids[name] = id = s_Ids.Count + 1;
			return id;
		}

		public static void SetGlobalFloat(string name, float value) { s_Globals[PropertyToID(name)] = value; }
		public static void SetGlobalInt(int nameID, int value) { s_Globals[nameID] = (float)value; }
		public static void SetGlobalVector(int nameID, Vector4 value) { s_Globals[nameID] = value; }
		public static void SetGlobalVectorArray(int nameID, Vector4[] values) { s_Globals[nameID] = values.Clone(); }
		public static float GetGlobalFloat(string name) { return s_Globals.TryGetValue(PropertyToID(name), out object v) ? (float)v : 0f; }
		public static Vector4 GetGlobalVector(string name) { return s_Globals.TryGetValue(PropertyToID(name), out object v) ? (Vector4)v : Vector4.zero; }
	}

	public class Material : Object
	{
		readonly Dictionary<int, object> m_Values = new Dictionary<int, object>();

		// Blank placeholder art (Resources).
		Material() : this(Shader.Find("Standard"))
		{
		}

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			m_Values = new Dictionary<int, object>(source.m_Values);
		}

		public Shader shader { get; set; }

		public void SetFloat(string name, float value) { m_Values[Shader.PropertyToID(name)] = value; }
		public void SetFloat(int nameID, float value) { m_Values[nameID] = value; }
		public float GetFloat(string name) { return m_Values.TryGetValue(Shader.PropertyToID(name), out object v) ? (float)v : 0f; }
		public void SetVector(string name, Vector4 value) { m_Values[Shader.PropertyToID(name)] = value; }
		public Vector4 GetVector(string name) { return m_Values.TryGetValue(Shader.PropertyToID(name), out object v) ? (Vector4)v : Vector4.zero; }
		public void SetTexture(string name, Texture value) { m_Values[Shader.PropertyToID(name)] = value; }
		public void SetTexture(int nameID, Texture value) { m_Values[nameID] = value; }
		public Texture GetTexture(int nameID) { return m_Values.TryGetValue(nameID, out object v) ? v as Texture : null; }

		/// <summary>
		/// This stub always reports success and sets nothing up, unlike Unity, which prepares the
		/// pass for drawing and can return false.
		/// </summary>
		public bool SetPass(int pass)
		{
			return true;
		}
	}

	public sealed class MaterialPropertyBlock
	{
		internal readonly Dictionary<int, object> m_Values = new Dictionary<int, object>();

		public void SetVector(string name, Vector4 value) { m_Values[Shader.PropertyToID(name)] = value; }
		public Vector4 GetVector(string name) { return m_Values.TryGetValue(Shader.PropertyToID(name), out object v) ? (Vector4)v : Vector4.zero; }
	}
}
