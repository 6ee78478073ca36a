using System;
using UnityEngine;

namespace SocialPlatforms
{
	/// <summary>
	/// The device side of sharing and rating.
	/// </summary>
	public class NativePlatform
	{
		/// <summary>
		/// Opens Android's share sheet with the text. Off Android there is no Java to call, so the
		/// text is only logged.
		/// </summary>
		public static void ShareText(string text)
		{
			try
			{
				AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
				AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent");
				intent.Call("setAction", new object[]{ intentClass.GetStatic<string>("ACTION_SEND") });
				intent.Call("setType", new object[]{ "text/plain" });
				intent.Call("putExtra", new object[]{ intentClass.GetStatic<string>("EXTRA_TEXT"), text });
				AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", new object[]{ intent, "Share" });

				AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				currentActivity.Call("startActivity", new object[]{ chooser });
			}
			catch (Exception)
			{
				Debug.Log(string.Format("Share: {0}", text));
			}
		}

		public static void OpenStorePage(string packageName)
		{
			Application.OpenURL("https://play.google.com/store/apps/details?id=" + packageName);
		}
	}
}
