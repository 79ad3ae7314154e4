// Stand-in for UnityEngine.GeometryUtility (Unity is not on these machines): a camera's six frustum planes (left, right, bottom, top, near, far; normals inward) and the box-against-planes test.
namespace UnityEngine
{
	public static class GeometryUtility
	{
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			Transform t = camera.transform;
			Vector3 p = t.position, f = t.forward, r = t.right, u = t.up;
			float h = Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad), w = h * Screen.width / Screen.height;
			return new Plane[]
			{
				new Plane(f * w + r, p), new Plane(f * w - r, p), new Plane(f * h + u, p), new Plane(f * h - u, p),
				new Plane(f, p + f * 0.3f), new Plane(-f, p + f * camera.farClipPlane)
			};
		}

		// False when the box lies wholly behind any plane.
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			foreach (Plane plane in planes)
			{
				Vector3 n = plane.normal, c = bounds.center, e = bounds.extents;
				float reach = Mathf.Abs(n.x) * e.x + Mathf.Abs(n.y) * e.y + Mathf.Abs(n.z) * e.z;
				if (Vector3.Dot(n, c) + plane.distance + reach < 0f)
				{
					return false;
				}
			}
			return true;
		}
	}
}
