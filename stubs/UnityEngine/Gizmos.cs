// Stand-in for UnityEngine.Gizmos, GL, Graphics and GUILayout (Unity is not on these machines): drawing calls that do nothing (the Gizmos colour and matrix are kept; GUILayout keeps what this frame's OnGUI drew, its buttons are never clicked).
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

	// What the OnGUI calls of this frame drew, in order: labels as text, buttons as (text); no button is clicked.
	public static class GUILayout
	{
		static readonly System.Collections.Generic.List<string> s_Drawn = new System.Collections.Generic.List<string>();

		public static System.Collections.Generic.IList<string> Drawn { get { return s_Drawn; } }

		internal static void BeginFrame() { s_Drawn.Clear(); }

		public static bool Button(string text) { s_Drawn.Add("(" + text + ")"); return false; }
		public static void Label(string text) { s_Drawn.Add(text); }
	}
}
