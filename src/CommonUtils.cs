/*
 * Formats seconds as HH:MM:SS below one day and as "Nd Nh" from one day up, truncating fractions.
 * For example, 3725.9 gives 01:02:05.
 */
using UnityEngine;

public class CommonUtils  {
	public static string formatTime(float time)
	{
		float oneDay = 24 * 60 * 60;
		string retVal;
		if (time < oneDay)
		{
			int hours = (int)(time / 3600);
			int minutes = (int)((time - 3600 * hours) / 60);
			int seconds = (int)(time - (3600 * hours) - (60 * minutes));
			retVal = string.Format ("{0:00}:{1:00}:{2:00}", hours, minutes, seconds);
		}
		else
		{
			// For example, 90061 s gives 1 day and 1 hour, so "1d 1h".
			int days = (int)(time / oneDay);
			int hours = (int)((time - oneDay * days) / 3600);
			retVal = string.Format ("{0}d {1}h", days, hours);
		}
		return retVal;
	}
}
