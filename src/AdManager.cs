/*
 * Wraps the Heyzap ad SDK and NoodleNewsClient behind a lazily created singleton that also listens
 * for game events. The first Instance access runs all setup. It starts a NoodleNewsClient session
 * and schedules a delayed interstitial attempt. It starts Heyzap, installs a display listener that
 * turns SDK state strings into AdState values for one registered AdListener, and prefetches a
 * rewarded ad. Interstitials pass through ShowInterstitialAd, which reads and writes the shared
 * last-show timestamp in PlayerStats. Map, gameplay and resume events each route into that gate.
 */
using UnityEngine;
using System;
using System.Collections;
using Heyzap;

public class AdManager : IGameEventListener
{
	private static AdManager m_Instance = null;

	public enum AdState
	{
		AD_NONE,
		AD_SHOW,
		AD_HIDE,
		AD_CLICK,
		AD_FAILED,
		AD_AVAILABLE,
		AD_FETCH_FAILED,
		AD_AUDIO_STARTING,
		AD_AUDIO_FINISHED,
		AD_INCENTIVIZED_RESULT_COMPLETE,
		AD_INCENTIVIZED_RESULT_INCOMPLETE
	}

	public delegate void AdListener(AdState state);

	private bool m_Initialized = false;
	private AdListener m_AdListener = null;

	/// <summary>
	/// Runs on first Instance access; until then the dispatcher holds no reference to this object,
	/// so map, gameplay and resume events are not received.
	/// </summary>
	private AdManager()
	{
		Initialize();
		FetchIncentivizedAd();
		GameEventDispatcher.Instance.AttachListener(this);
	}

	public static AdManager Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = new AdManager();
			}
			
			return m_Instance;
		}
	}

	private void startNoodleNewsSession()
	{
		NoodleNewsClient.StartSession("google");
	}

	private void setupNoodleNews()
	{
		startNoodleNewsSession();

		var anyMonoBehaviour = UnityEngine.Object.FindObjectOfType<MonoBehaviour>();
		// This class is not a MonoBehaviour, so the delay coroutine is hosted on the first
		// MonoBehaviour found in the scene.
		anyMonoBehaviour.StartCoroutine(ShowInterstitialAdAfterDelay(2));

		NoodleNewsClient.OnWillShowCreative += (bool shouldMuteAudio) =>
		{
			if (shouldMuteAudio)
				AudioVolumeController.PauseAudio();
		};

		NoodleNewsClient.OnDidDismissCreative += (bool positiveActionTaken) =>
		{
			AudioVolumeController.ResumeAudio();
		};
	}

	private void Initialize()
	{
		if (m_Initialized)
			return;

		setupNoodleNews();

		HeyzapAds.Start(ConfigurationProperties.HEYZAP_PUBLISHER_ID, 0);

		// Only one AdListener is held; state strings not matched below are logged and otherwise
		// ignored.
		HZIncentivizedAd.AdDisplayListener listener = delegate(string state, string tag) {
			Debug.Log(string.Format("Ad state changed: {0} | tag: {1}", state, tag));
			// Returning here also skips the refetch that follows an incentivized result.
			if (m_AdListener == null)
			{
				Debug.Log("WARNING: AdListener is null");
				return;
			}

			if (state.Equals("show"))
				m_AdListener(AdState.AD_SHOW);
			else if (state.Equals("hide"))
				m_AdListener(AdState.AD_HIDE);
			else if (state.Equals("click"))
				m_AdListener(AdState.AD_CLICK);
			else if (state.Equals("failed"))
				m_AdListener(AdState.AD_FAILED);
			else if (state.Equals("available"))
				m_AdListener(AdState.AD_AVAILABLE);
			else if (state.Equals("fetch_failed"))
				m_AdListener(AdState.AD_FETCH_FAILED);
			else if (state.Equals("audio_starting"))
				m_AdListener(AdState.AD_AUDIO_STARTING);
			else if (state.Equals("audio_finished"))
				m_AdListener(AdState.AD_AUDIO_FINISHED);
			else if (state.Equals("incentivized_result_complete"))
			{
				m_AdListener(AdState.AD_INCENTIVIZED_RESULT_COMPLETE);
				// Requests the next rewarded ad once this one has a result, so one can be loaded
				// for the next ShowIncentivizedAd.
				FetchIncentivizedAd();
			}
			else if (state.Equals("incentivized_result_incomplete"))
			{
				m_AdListener(AdState.AD_INCENTIVIZED_RESULT_INCOMPLETE);
				FetchIncentivizedAd();
			}
		};

		HZIncentivizedAd.SetDisplayListener(listener);
		m_Initialized = true;
	}

	public void SetAdListener(AdListener listener)
	{
		m_AdListener = listener;
	}

	public bool IsIncentivizedAdAvailable()
	{
		return HZIncentivizedAd.IsAvailable ();
	}

	public void FetchIncentivizedAd()
	{
		Debug.Log("Fetch Incentivized Ad");
		HZIncentivizedAd.Fetch();
	}

	public void ShowIncentivizedAd()
	{
		Debug.Log("Show Incentivized Ad");

		// Writing the interstitial timestamp here means a rewarded ad also restarts the two-minute
		// interstitial cooldown.
		PlayerStats.Instance.InterstitialAdLastShowTimeStamp = UnbiasedTime.Instance.Now();
		HZIncentivizedAd.Show();
	}

	public void ShowMediationTestSuite()
	{
		HeyzapAds.ShowMediationTestSuite();
	}

	public void ShowInterstitialAd()
	{
		Debug.Log("Show Interstitial Ad");

		var changeGames = 4;
		var changeSeconds = 60 * 2;

		var passedSeconds = (float)(UnbiasedTime.Instance.Now() - PlayerStats.Instance.InterstitialAdLastShowTimeStamp).TotalSeconds;

		// A pending push campaign bypasses both thresholds. Otherwise the player needs more than 4
		// games and more than 120 seconds since the last show. GameNum 5 with 150 seconds passed
		// shows an ad, while GameNum 4, or 100 seconds, skips it.
		if (NoodleNewsClient.HasPushCampaign())
		{
			PlayerStats.Instance.InterstitialAdLastShowTimeStamp = UnbiasedTime.Instance.Now();
			NoodleNewsClient.ShowPushCampaign();
		}
		else if (PlayerStats.Instance.GameNum > changeGames && passedSeconds > changeSeconds)
		{
			// The timestamp is written before either path shows, so the cooldown restarts
			// whichever source is used.
			PlayerStats.Instance.InterstitialAdLastShowTimeStamp = UnbiasedTime.Instance.Now();
			if (NoodleNewsClient.HasPendingCreative())
				NoodleNewsClient.ShowCreative();
			else
				ShowInterstitialAdNow();
		}
		else
		{
			Debug.Log("Conditions are not met. Skipping interstitial ad.");
		}
	}

	public void ShowInterstitialAdNow()
	{
		Debug.Log("Show Interstitial Ad Now");

		HZInterstitialAd.Show();
	}

	private IEnumerator ShowInterstitialAdAfterDelay(float delay)
	{
		yield return new WaitForSeconds (delay);
		ShowInterstitialAd();
	}

	public override void AppResumed()
	{
		Debug.Log ("App Resumed");

		startNoodleNewsSession();

		var anyMonoBehaviour = UnityEngine.Object.FindObjectOfType<MonoBehaviour>();
		anyMonoBehaviour.StartCoroutine(ShowInterstitialAdAfterDelay(2));
	}
	
	public override void MapActivated()
	{
		Debug.Log("Map Activated");
		ShowInterstitialAd();
	}
	
	public override void GameplayActivated()
	{
		Debug.Log("Gameplay Activated");
		ShowInterstitialAd();
	}
}
