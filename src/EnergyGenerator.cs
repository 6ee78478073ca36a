/// <summary>
/// Adds one energy per interval, capped at EnergyGlobalLimit, through a Timer that calls
/// GenerateResource. Before advancing the timer, each Update credits whole intervals for any gap
/// over one second since the timestamp stored in PlayerStats, such as time spent closed. Update
/// must run every frame, because it rewrites that timestamp on each call.
/// </summary>
public class EnergyGenerator
{
	public static float Interval = 60f; // seconds per recover

	private float m_Interval;
	private Timer m_Timer = new Timer();
	
	public EnergyGenerator()
	{
		m_Interval = Interval;
		m_Timer.Start(new Timer.OnTimerTickHandler(GenerateResource), false, m_Interval, 0f);
	}
	
	public float GetInterval()
	{
		return m_Interval;
	}
	
	public void SetInterval(float interval)
	{
		// Only the catch-up arithmetic uses this value; the Timer keeps the interval it was
		// started with.
		m_Interval = interval;
	}
	
	public void Update()
	{
		// Check if we got big deltaTime...
		// In this case we are have to process this case separately
		ProcessBigDeltaTime();
		
		m_Timer.Update(UnityEngine.Time.deltaTime);
		
		// Stored after the timer update so the next call measures only the time since this frame.
		PlayerStats.Instance.EnergyGeneratorLastUpdateTimeStamp = UnbiasedTime.Instance.Now();
	}
	
	private void GenerateResource()
	{
		PlayerStats.Instance.Energy = (SInt)UnityEngine.Mathf.Min( (int)(PlayerStats.Instance.Energy + 1), (int)PlayerStats.Instance.EnergyGlobalLimit );
	}
	
	private void ProcessBigDeltaTime()
	{
		float elapsedDuringFullOfflineTime = (float)(UnbiasedTime.Instance.Now() - PlayerStats.Instance.EnergyGeneratorLastUpdateTimeStamp).TotalSeconds;
		float maxAllowedDeltaTimeValue = 1.0f;
		if( elapsedDuringFullOfflineTime > maxAllowedDeltaTimeValue )
		{
			// For example, 150 s elapsed with a 60 s interval gives 2 energy and hands the
			// remaining 30 s to the timer.
			int ticksCount = (int)(elapsedDuringFullOfflineTime/m_Interval);
			float newElapsedTimeValue = elapsedDuringFullOfflineTime - m_Interval * ticksCount;
			PlayerStats.Instance.Energy = (SInt) UnityEngine.Mathf.Min( (int)(PlayerStats.Instance.Energy + ticksCount), (int)PlayerStats.Instance.EnergyGlobalLimit );
			m_Timer.SetElapsedTime( newElapsedTimeValue );
		}
	}
}
