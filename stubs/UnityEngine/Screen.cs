// Stand-in for UnityEngine.Screen and Resolution (Unity is not on these machines): one 1920x1080
// display at 60 Hz with the usual lower modes; SetResolution keeps what is set and reads it back.
namespace UnityEngine
{
	[System.Serializable]
	public struct Resolution
	{
		[SerializeField] int m_Width;
		[SerializeField] int m_Height;
		[SerializeField] int m_RefreshRate;

		public int width { get { return m_Width; } set { m_Width = value; } }
		public int height { get { return m_Height; } set { m_Height = value; } }
		public int refreshRate { get { return m_RefreshRate; } set { m_RefreshRate = value; } }

		public override string ToString()
		{
			return width + " x " + height + " @ " + refreshRate + "Hz";
		}
	}

	public static class Screen
	{
		static Resolution s_Current = new Resolution { width = 1920, height = 1080, refreshRate = 60 };

		public static Resolution[] resolutions
		{
			get
			{
				return new[]
				{
					new Resolution { width = 1280, height = 720, refreshRate = 60 },
					new Resolution { width = 1600, height = 900, refreshRate = 60 },
					new Resolution { width = 1920, height = 1080, refreshRate = 60 }
				};
			}
		}

		public static Resolution currentResolution { get { return s_Current; } }
		public static int width { get { return s_Current.width; } }
		public static int height { get { return s_Current.height; } }
		public static bool fullScreen { get; set; } = true;

		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
		{
			s_Current = new Resolution { width = width, height = height, refreshRate = preferredRefreshRate };
			fullScreen = fullscreen;
		}
	}
}
