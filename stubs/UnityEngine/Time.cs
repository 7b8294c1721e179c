// Stand-in for Unity's Time: advanced by EngineLoop.Step.
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup => unscaledTime;
		/// <summary>
		/// fixedTime simply equals time; Unity advances it in fixedDeltaTime steps.
		/// </summary>
		public static float fixedTime => time;
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
		}
	}
}
