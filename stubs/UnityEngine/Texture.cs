// Stand-in for UnityEngine.Texture, Texture2D, RenderTexture and Sprite (Unity is not on these machines): sizes and sampling modes kept; Texture2D keeps its pixels (SetPixels32, GetPixel with the wrap mode); nothing is uploaded, drawn or read from the screen.
namespace UnityEngine
{
	public enum TextureFormat
	{
		RGBA32 = 4
	}

	public enum RenderTextureFormat
	{
		ARGB32 = 0
	}

	public enum FilterMode
	{
		Bilinear = 1
	}

	public enum TextureWrapMode
	{
		Repeat = 0,
		Clamp = 1
	}

	public class Texture : Object
	{
		internal int m_Width;
		internal int m_Height;

		public int width
		{
			get { return m_Width; }
		}

		public int height
		{
			get { return m_Height; }
		}

		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
	}

	public sealed class Texture2D : Texture
	{
		readonly Color[] m_Pixels;

		// Blank placeholder art (Resources).
		Texture2D() : this(1, 1, TextureFormat.RGBA32, false, false)
		{
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
		{
			m_Width = width;
			m_Height = height;
			m_Pixels = new Color[width * height];
		}

		public Color GetPixel(int x, int y)
		{
			return m_Pixels[Wrap(y, m_Height) * m_Width + Wrap(x, m_Width)];
		}

		int Wrap(int i, int size)
		{
			return wrapMode == TextureWrapMode.Clamp ? Mathf.Clamp(i, 0, size - 1) : (i % size + size) % size;
		}

		public void SetPixels32(int x, int y, int blockWidth, int blockHeight, Color32[] colors)
		{
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					m_Pixels[(y + j) * m_Width + x + i] = colors[j * blockWidth + i];
		}

		// Nothing is drawn, so the screen read leaves the pixels as they are.
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
		}

		public void Apply(bool updateMipmaps)
		{
		}
	}

	public sealed class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			m_Width = width;
			m_Height = height;
		}

		public static RenderTexture active { get; set; }

		public static RenderTexture GetTemporary(int width, int height)
		{
			// Always a new texture here; Unity reuses pooled ones, which ReleaseTemporary hands
			// back.
			return new RenderTexture(width, height, 0, RenderTextureFormat.ARGB32);
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
		}
	}

	public sealed class Sprite : Object
	{
	}
}
