// Stand-in for UnityEngine.Gizmos, GL, Graphics and GUILayout (Unity is not on these machines): drawing calls that do nothing (the Gizmos colour and matrix are kept; GUILayout keeps what this frame's OnGUI drew; a button clicked reports it in the next OnGUI).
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
		public static void Blit(Texture source, RenderTexture dest) { }
	}

	// What the OnGUI calls of this frame drew, in order: labels as text, buttons as (text); a button clicked
	// returns true in the next frame's OnGUI.
	public static class GUILayout
	{
		static readonly System.Collections.Generic.List<string> s_Drawn = new System.Collections.Generic.List<string>();
		static string s_Clicked, s_Clicking;

		public static System.Collections.Generic.IList<string> Drawn { get { return s_Drawn; } }

		internal static void BeginFrame()
		{
			s_Drawn.Clear();
			s_Clicking = s_Clicked;
			s_Clicked = null;
		}

		// Stand-in only: a pointer click on the button with that text that this frame's OnGUI drew; false if none was.
		public static bool Click(string text)
		{
			if (!s_Drawn.Contains("(" + text + ")"))
				return false;
			s_Clicked = text;
			return true;
		}

		public static bool Button(string text) { s_Drawn.Add("(" + text + ")"); return text == s_Clicking; }
		public static void Label(string text) { s_Drawn.Add(text); }
	}
}
