// Stand-in for the Unity engine (UnityEngine.Time): game time advanced by the frame loop (Engine.Step);
// realtimeSinceStartup is the wall clock.
using System.Diagnostics;

namespace UnityEngine
{
	public sealed class Time
	{
		static readonly Stopwatch s_Clock = Stopwatch.StartNew();
		static float s_TimeScale = 1f;

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float timeSinceLevelLoad { get; private set; }
		public static int frameCount { get; private set; }
		/// <summary>
		/// Starts at 0 in this stub, while Unity starts it from the project's fixed timestep
		/// setting, which defaults to 0.02.
		/// </summary>
		public static float fixedDeltaTime { get; set; }
		public static float realtimeSinceStartup { get { return (float)s_Clock.Elapsed.TotalSeconds; } }
		public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = value; } }

		internal static void Advance(float seconds)
		{
			frameCount++;
			unscaledDeltaTime = seconds;
			unscaledTime += seconds;
			deltaTime = seconds * s_TimeScale;
			time += deltaTime;
			timeSinceLevelLoad += deltaTime;
		}

		internal static void LevelLoaded() { timeSinceLevelLoad = 0f; }

		internal static void Reset()
		{
			time = deltaTime = unscaledTime = unscaledDeltaTime = timeSinceLevelLoad = 0f;
			frameCount = 0;
			s_TimeScale = 1f;
		}
	}
}
