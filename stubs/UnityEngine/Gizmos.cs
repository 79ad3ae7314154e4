// Stand-in for UnityEngine.Gizmos, GL, Graphics and GUILayout (Unity is not on these machines): drawing calls that do nothing (the Gizmos colour and matrix are kept; GUILayout buttons are never clicked).
namespace UnityEngine
{
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawMesh(Mesh mesh, Vector3 position) { }
		public static void DrawWireMesh(Mesh mesh, Vector3 position) { }
		public static void DrawIcon(Vector3 center, string name) { }
		public static void DrawFrustum(Vector3 center, float fov, float maxRange, float minRange, float aspect) { }
	}

	public static class GL
	{
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadOrtho() { }
	}

	public static class Graphics
	{
		public static void SetRenderTarget(RenderTexture rt) { }
		public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix) { }
	}

	public static class GUILayout
	{
		public static bool Button(string text) { return false; }
		public static void Label(string text) { }
	}
}
