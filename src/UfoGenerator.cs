/// <summary>
/// Gives one UFO each Interval up to PlayerStats.UfoGlobalLimit, also for the time the program was
/// closed, as EnergyGenerator does for energy.
/// </summary>
public class UfoGenerator
{
	/// <summary>
	/// Read once per constructor, so changes affect only generators made afterwards.
	/// </summary>
	public static float Interval = 1800f; // seconds per UFO

	private float m_Interval;
	private Timer m_Timer = new Timer();

	public UfoGenerator()
	{
		m_Interval = Interval;
		m_Timer.Start(new Timer.OnTimerTickHandler(GenerateUfo), false, m_Interval, 0f);
	}

	public void Update()
	{
		ProcessBigDeltaTime();

		m_Timer.Update(UnityEngine.Time.deltaTime);

		PlayerStats.Instance.UfoGeneratorLastUpdateTimeStamp = UnbiasedTime.Instance.Now();
	}

	private void GenerateUfo()
	{
		PlayerStats.Instance.Ufo = (SInt)UnityEngine.Mathf.Min( (int)(PlayerStats.Instance.Ufo + 1), (int)PlayerStats.Instance.UfoGlobalLimit );
	}

	private void ProcessBigDeltaTime()
	{
		float elapsedDuringFullOfflineTime = (float)(UnbiasedTime.Instance.Now() - PlayerStats.Instance.UfoGeneratorLastUpdateTimeStamp).TotalSeconds;
		// Gaps over one second, as while the program was closed, become whole ticks; the rest is
		// carried into the timer.
		if( elapsedDuringFullOfflineTime > 1.0f )
		{
			int ticksCount = (int)(elapsedDuringFullOfflineTime/m_Interval);
			PlayerStats.Instance.Ufo = (SInt)UnityEngine.Mathf.Min( (int)(PlayerStats.Instance.Ufo + ticksCount), (int)PlayerStats.Instance.UfoGlobalLimit );
			m_Timer.SetElapsedTime( elapsedDuringFullOfflineTime - m_Interval * ticksCount );
		}
	}
}
