// Stands in for the Heyzap ads SDK: there is no ad network here, so no ad is ever available and showing one reports failure, unless a test queues a completed rewarded ad.
using UnityEngine;

namespace Heyzap
{
	public static class HeyzapAds
	{
		public static void Start(string publisherId, int options)
		{
			Debug.Log(string.Format("HeyzapAds.Start {0}", publisherId));
		}

		public static void ShowMediationTestSuite()
		{
			Debug.Log("Mediation test suite: no ad networks");
		}
	}

	public static class HZIncentivizedAd
	{
		public delegate void AdDisplayListener(string state, string tag);

		static AdDisplayListener s_Listener;
		static bool s_CompletedAdQueued;

		/// <summary>The next rewarded ad is available and is watched to the end when shown.</summary>
		public static void QueueCompletedAd()
		{
			s_CompletedAdQueued = true;
		}

		public static void SetDisplayListener(AdDisplayListener listener)
		{
			s_Listener = listener;
		}

		public static bool IsAvailable()
		{
			return s_CompletedAdQueued;
		}

		public static void Fetch()
		{
			Report(s_CompletedAdQueued ? "available" : "fetch_failed");
		}

		public static void Show()
		{
			if (!s_CompletedAdQueued)
			{
				Report("failed");
				return;
			}

			s_CompletedAdQueued = false;
			Report("show");
			Report("incentivized_result_complete");
			Report("hide");
		}

		static void Report(string state)
		{
			s_Listener?.Invoke(state, "default");
		}
	}

	public static class HZInterstitialAd
	{
		public static void Show()
		{
			Debug.Log("Interstitial ad: none available");
		}
	}
}
