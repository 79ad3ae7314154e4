// Stand-in for UnityEngine.Time (Unity is not on these machines): the frame loop's clock. Each frame
// is 1/60 s of real time; game time advances by that times timeScale; FixedUpdate steps are 0.02 s.
namespace UnityEngine
{
	public static class Time
	{
		static float s_Time, s_UnscaledTime, s_FixedTime, s_DeltaTime, s_UnscaledDeltaTime, s_LevelLoadTime;
		static bool s_InFixedStep;

		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
		public static int frameCount { get; private set; }

		public static float time
		{
			get { return s_InFixedStep ? s_FixedTime : s_Time; }
		}

		public static float deltaTime
		{
			get { return s_InFixedStep ? fixedDeltaTime : s_DeltaTime; }
		}

		public static float fixedTime { get { return s_FixedTime; } }
		public static float unscaledTime { get { return s_UnscaledTime; } }
		public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
		/// <summary>
		/// This is not smoothed here: it is the same as the frame's delta. Unity's smoothDeltaTime
		/// averages recent frames.
		/// </summary>
		public static float smoothDeltaTime { get { return s_DeltaTime; } }
		public static float fixedUnscaledDeltaTime { get { return fixedDeltaTime; } }
		/// <summary>
		/// This steps once per frame here. Unity's realtimeSinceStartup reads the real clock, so it
		/// also grows within a frame.
		/// </summary>
		public static float realtimeSinceStartup { get { return s_UnscaledTime; } }
		public static float timeSinceLevelLoad { get { return s_Time - s_LevelLoadTime; } }

		internal static void BeginFrame()
		{
			frameCount++;
			s_UnscaledDeltaTime = Engine.FrameTime;
			s_UnscaledTime += s_UnscaledDeltaTime;
			s_DeltaTime = Mathf.Min(Engine.FrameTime, maximumDeltaTime) * timeScale;
			s_Time += s_DeltaTime;
		}

		internal static void BeginFixedStep()
		{
			s_FixedTime += fixedDeltaTime;
			s_InFixedStep = true;
		}

		internal static void EndFixedStep()
		{
			s_InFixedStep = false;
		}

		internal static void LevelLoaded()
		{
			s_LevelLoadTime = s_Time;
		}

		internal static void Reset()
		{
			s_Time = s_UnscaledTime = s_FixedTime = s_DeltaTime = s_UnscaledDeltaTime = s_LevelLoadTime = 0f;
			s_InFixedStep = false;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
		}
	}
}
