/// <summary>
/// Calls its handler each time the elapsed time passes the interval; a one-shot timer stops after
/// its first tick.
/// </summary>
public class Timer
{
	public delegate void OnTimerTickHandler();

	OnTimerTickHandler	m_Handler;
	bool				m_OneShot;
	float				m_Interval;
	float				m_ElapsedTime;
	bool				m_Running;

	public void Start(OnTimerTickHandler handler, bool oneShot, float interval, float elapsedTime)
	{
		m_Handler		= handler;
		m_OneShot		= oneShot;
		m_Interval		= interval;
		m_ElapsedTime	= elapsedTime;
		m_Running		= true;
	}

	public void Stop()
	{
		m_Running		= false;
		m_ElapsedTime	= 0;
	}

	public bool IsRunning()
	{
		return m_Running;
	}

	/// <summary>
	/// A long step ticks as many times as it holds whole intervals.
	/// </summary>
	public void Update(float dt)
	{
		if (!m_Running)
			return;

		m_ElapsedTime += dt;
		while (m_Running && m_Interval > 0 && m_ElapsedTime >= m_Interval)
		{
			m_ElapsedTime -= m_Interval;
			if (m_OneShot)
				m_Running = false;

			if (m_Handler != null)
				m_Handler();
		}
	}

	public float GetElapsedTime()
	{
		return m_ElapsedTime;
	}

	public void SetElapsedTime(float elapsedTime)
	{
		m_ElapsedTime = elapsedTime;
	}

	public float GetRemainingTime()
	{
		return m_Running ? m_Interval - m_ElapsedTime : 0;
	}
}
