// Stand-in for UnityEngine.Camera (Unity is not on these machines): its settings kept, and the perspective projection worked out from its transform, field of view and the screen's aspect (viewport points, frustum corners); nothing is rendered.
namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		SolidColor = 2,
		Nothing = 4
	}

	public sealed class Camera : Behaviour
	{
		public enum MonoOrStereoscopicEye
		{
			Mono = 2
		}

		[SerializeField] float m_FieldOfView = 60f;
		[SerializeField] float m_FarClipPlane = 1000f;
		[SerializeField] float m_Depth;
		[SerializeField] int m_CullingMask = -1;
		[SerializeField] CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
		[SerializeField] Color m_BackgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);

		public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
		public float farClipPlane { get { return m_FarClipPlane; } set { m_FarClipPlane = value; } }
		public float depth { get { return m_Depth; } set { m_Depth = value; } }
		public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
		public CameraClearFlags clearFlags { get { return m_ClearFlags; } set { m_ClearFlags = value; } }
		public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }

		// Half the view's height at distance 1, and the screen's width over height.
		float HalfHeight { get { return Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad); } }
		static float Aspect { get { return (float)Screen.width / Screen.height; } }

		// x, y in 0..1 across the view; z the distance in front of the camera.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = HalfHeight * p.z;
			return new Vector3(p.x / (h * Aspect) * 0.5f + 0.5f, p.y / h * 0.5f + 0.5f, p.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
		}

		// Corners in camera space at depth z: lower left, upper left, upper right, lower right.
		public void CalculateFrustumCorners(Rect viewport, float z, MonoOrStereoscopicEye eye, Vector3[] outCorners)
		{
			float h = HalfHeight * z, w = h * Aspect;
			outCorners[0] = new Vector3((viewport.xMin * 2f - 1f) * w, (viewport.yMin * 2f - 1f) * h, z);
			outCorners[1] = new Vector3((viewport.xMin * 2f - 1f) * w, (viewport.yMax * 2f - 1f) * h, z);
			outCorners[2] = new Vector3((viewport.xMax * 2f - 1f) * w, (viewport.yMax * 2f - 1f) * h, z);
			outCorners[3] = new Vector3((viewport.xMax * 2f - 1f) * w, (viewport.yMin * 2f - 1f) * h, z);
		}
	}
}
