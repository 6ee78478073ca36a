// Stands in for Unity Analytics (UnityEngine.Analytics): prints each custom event.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			string data = "";
			if (eventData != null)
			{
				foreach (KeyValuePair<string, object> pair in eventData)
					data += string.Format(" {0}={1}", pair.Key, pair.Value);
			}
			Debug.Log(string.Format("Analytics event: {0}{1}", customEventName, data));
		}
	}
}
