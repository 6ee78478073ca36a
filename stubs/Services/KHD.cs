// Stands in for the KHD helpers: the auto-created singleton that lives across scenes and the Flurry analytics wrapper, which prints what it would send.
using UnityEngine;

namespace KHD
{
	public class SingletonCrossSceneAutoCreate<T> where T : class, new()
	{
		static T s_Instance;

		public static T Instance
		{
			get
			{
				if (s_Instance == null)
					s_Instance = new T();
				return s_Instance;
			}
		}
	}

	public class FlurryAnalytics : SingletonCrossSceneAutoCreate<FlurryAnalytics>
	{
		public void StartSession(string iosApiKey, string androidApiKey, bool sendCrashReports)
		{
			Debug.Log(string.Format("Flurry session started: {0}", androidApiKey));
		}

		public void LogEvent(string eventName)
		{
			Debug.Log(string.Format("Flurry event: {0}", eventName));
		}
	}
}
