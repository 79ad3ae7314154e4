// Stand-in for UnityEngine.Renderer, MeshRenderer, SkinnedMeshRenderer, SpriteRenderer and MeshFilter (Unity is not on these machines): materials (with Unity's per-renderer copy on reading `material`), property blocks, meshes, bones and colour kept and given back; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		/// <summary>
		/// This stub has a single material slot, while Unity's renderers hold an array of materials
		/// (materials, sharedMaterials).
		/// </summary>
		[SerializeField] Material m_Material;
		[SerializeField] ShadowCastingMode m_CastShadows = ShadowCastingMode.On;
		bool m_OwnsMaterial;
		readonly Dictionary<int, object> m_Block = new Dictionary<int, object>();

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public ShadowCastingMode shadowCastingMode
		{
			get { return m_CastShadows; }
			set { m_CastShadows = value; }
		}

		public Material sharedMaterial
		{
			get { return m_Material; }
			set
			{
				m_Material = value;
				m_OwnsMaterial = false;
			}
		}

		// Reading `material` gives this renderer its own copy of the shared material, once.
		public Material material
		{
			get
			{
				if (!m_OwnsMaterial && m_Material != null)
				{
					m_Material = new Material(m_Material) { name = m_Material.name + " (Instance)" };
					m_OwnsMaterial = true;
				}
				return m_Material;
			}
			set
			{
				m_Material = value;
				m_OwnsMaterial = true;
			}
		}

		public void GetPropertyBlock(MaterialPropertyBlock properties)
		{
			properties.m_Values.Clear();
			foreach (KeyValuePair<int, object> value in m_Block)
				properties.m_Values[value.Key] = value.Value;
		}

		public void SetPropertyBlock(MaterialPropertyBlock properties)
		{
			m_Block.Clear();
			if (properties != null)
				foreach (KeyValuePair<int, object> value in properties.m_Values)
					m_Block[value.Key] = value.Value;
		}

		/// <summary>
		/// materialIndex is ignored, so one block covers the whole renderer, while Unity keeps a
		/// separate block for each material index.
		/// </summary>
		public void SetPropertyBlock(MaterialPropertyBlock properties, int materialIndex)
		{
			SetPropertyBlock(properties);
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		[SerializeField] Mesh m_Mesh;
		[SerializeField] Transform[] m_Bones;
		[SerializeField] Transform m_RootBone;
		[SerializeField] Bounds m_AABB;

		public Mesh sharedMesh
		{
			get { return m_Mesh; }
			set { m_Mesh = value; }
		}

		public Transform[] bones
		{
			get { return m_Bones == null ? new Transform[0] : (Transform[])m_Bones.Clone(); }
			set { m_Bones = value == null ? null : (Transform[])value.Clone(); }
		}

		public Transform rootBone
		{
			get { return m_RootBone; }
			set { m_RootBone = value; }
		}

		public Bounds localBounds
		{
			get { return m_AABB; }
			set { m_AABB = value; }
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		[SerializeField] Color m_Color = Color.white;

		public Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}
	}

	public sealed class MeshFilter : Component
	{
		[SerializeField] Mesh m_Mesh;

		public Mesh sharedMesh
		{
			get { return m_Mesh; }
			set { m_Mesh = value; }
		}
	}
}
