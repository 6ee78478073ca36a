/*
 * A lazily created singleton that logs events to the Android Firebase Analytics SDK through JNI.
 * The native instance is looked up once from the current Unity activity and cached. If the lookup
 * fails the event is dropped, and the lookup is tried again on the next call. Exceptions are
 * written to the log rather than thrown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FirebaseAnalytics
{
	private AndroidJavaObject m_FirebaseAnalytics = null;
	
	/// <summary>
	/// The private constructor leaves Instance as the only way to get an object.
	/// </summary>
	private FirebaseAnalytics()
	{
	}
	
	private static FirebaseAnalytics m_Instance = null;
	
	public static FirebaseAnalytics Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = new FirebaseAnalytics();
			}
			return m_Instance;
		}
	}
	
	public void LogEvent(string customEventName, IDictionary<string, object> eventData)
	{
		AndroidJavaObject firebaseAnalytics = GetFirebaseAnalytics();
		if (firebaseAnalytics == null)
		{
			return;
		}
		try
		{
			Debug.Log(string.Format("FirebaseAnalytics.LogEvent {0}", customEventName));
			AndroidJavaObject bundle = new AndroidJavaObject("android.os.Bundle");
			
			// Each event carries a Bundle holding only "value" = 1.0.
			bundle.Call("putFloat", new object[]{ "value", 1.0f });

			firebaseAnalytics.Call("logEvent", new object[]{ customEventName, bundle });
		}
		catch(Exception e)
		{
			Debug.Log(e);
		}
	}
	
	private AndroidJavaObject GetFirebaseAnalytics()
	{
		if (m_FirebaseAnalytics == null)
		{
			try
			{
				AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				
				Debug.Log("Getting FirebaseAnalytics instance...");
				AndroidJavaClass firebaseAnalyticsClass = new AndroidJavaClass("com.google.firebase.analytics.FirebaseAnalytics");
				// The static getInstance method takes the activity as its Context.
				m_FirebaseAnalytics = firebaseAnalyticsClass.CallStatic<AndroidJavaObject>("getInstance", new object[]{ currentActivity });
				Debug.Log((m_FirebaseAnalytics != null) ? "FirebaseAnalytics FOUND" : "FirebaseAnalytics NOT FOUND");
			} 
			catch(Exception e)
			{
				Debug.Log(e);
			}
		}
		return m_FirebaseAnalytics;
	}
}
