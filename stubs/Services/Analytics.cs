// Stands in for Unity Analytics (UnityEngine.Analytics): prints each custom event.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		/// <summary>The game sends no event data.</summary>
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Debug.Log("Analytics event: " + customEventName);
		}
	}
}
