/*
 * Fans each custom event out to Unity Analytics, FirebaseAnalytics and FlurryAnalytics; the Flurry
 * session is started by Initialize.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Analytics;
using System.Collections.Generic;
using KHD;

public class AnalyticsWrapper
{
	public static void Initialize()
	{
		// For now we use Flurry for both Android and iOS
		SingletonCrossSceneAutoCreate<FlurryAnalytics>.Instance.StartSession(ConfigurationProperties.AS_FLURRY_APP_KEY, ConfigurationProperties.GP_FLURRY_APP_KEY, true);
	}

	public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
	{
		Analytics.CustomEvent(customEventName, eventData);
		FirebaseAnalytics.Instance.LogEvent(customEventName, eventData);
		// Flurry receives only the name; eventData is not forwarded to it.
		SingletonCrossSceneAutoCreate<FlurryAnalytics>.Instance.LogEvent(customEventName);
	}
}
