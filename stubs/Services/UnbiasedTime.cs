// Stands in for the UnbiasedTime plug-in: the machine's clock plus a shift a test may set.
using System;

public class UnbiasedTime
{
	static UnbiasedTime s_Instance;

	/// <summary>Added to the machine's clock, so a test can move time forward.</summary>
	public static TimeSpan Shift = TimeSpan.Zero;

	public static UnbiasedTime Instance
	{
		get
		{
			if (s_Instance == null)
				s_Instance = new UnbiasedTime();
			return s_Instance;
		}
	}

	public DateTime Now()
	{
		return DateTime.Now + Shift;
	}
}
