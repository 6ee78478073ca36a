using System;
using UnityEngine;
using SocialPlatforms;

/// <summary>
/// Singleton over the social platform: sign-in, the leaderboard, the age achievements, sharing,
/// rating and the Facebook page. It attaches to the dispatcher on creation, so achievements are
/// reported once Instance has been accessed.
/// </summary>
public class SocialUtils : IGameEventListener
{
	private static SocialUtils m_Instance = null;

	private SocialUtils()
	{
		GameEventDispatcher.Instance.AttachListener(this);
	}

	public static SocialUtils Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = new SocialUtils();
			}

			return m_Instance;
		}
	}

	/// <summary>
	/// Signs in on start only if the player was signed in when the stats were last saved.
	/// </summary>
	public void Initialize()
	{
		if (PlayerStats.Instance.AutoSignInToSocialPlatform)
		{
			Social.localUser.Authenticate((bool success) => {
				Debug.Log(string.Format("Social platform sign-in: {0}", success));
			});
		}
	}

	public bool IsUserAuthenticatedInSocialPlatform()
	{
		return Social.localUser.authenticated;
	}

	public void ReportHighScores(int scores)
	{
		Social.ReportScore(scores, ConfigurationProperties.GP_LEADERBOARD_ID, (bool success) => {
			Debug.Log(string.Format("Report score {0}: {1}", scores, success));
		});
	}

	public void ShowLeaderboard()
	{
		AnalyticsHelper.Instance.LeaderboardOpened();
		RunSignedIn(() => { Social.ShowLeaderboardUI(); });
	}

	public void ShowAchievementsUI()
	{
		AnalyticsHelper.Instance.AchievementsOpened();
		RunSignedIn(() => { Social.ShowAchievementsUI(); });
	}

	public void ShareResult(int scores)
	{
		AnalyticsHelper.Instance.ResultShared();
		NativePlatform.ShareText(string.Format(ConfigurationProperties.SHARE_TEXT, scores));
	}

	public void RateApp()
	{
		AnalyticsHelper.Instance.AppRated();
		NativeReviewRequest.RequestReview();
		NativePlatform.OpenStorePage(ConfigurationProperties.GP_PACKAGE_NAME);
	}

	public void FacebookLike()
	{
		AnalyticsHelper.Instance.FacebookOpened();
		Application.OpenURL(ConfigurationProperties.FACEBOOK_PAGE_URL);
	}

	/// <summary>
	/// Unlocks the achievement of the age just reached; AgeId counts from 0, the achievements
	/// from 1, and there are achievements for ages 4 to 17 only.
	/// </summary>
	public override void NewAgeAchieved()
	{
		string achievementId = GetAgeAchievementId((int)PlayerStats.Instance.AgeId + 1);
		if (achievementId != null)
		{
			Social.ReportProgress(achievementId, 100.0, (bool success) => {
				Debug.Log(string.Format("Report achievement {0}: {1}", achievementId, success));
			});
		}
	}

	/// <summary>
	/// A player who is not signed in is asked to sign in first, and the action runs only if that
	/// succeeds.
	/// </summary>
	private void RunSignedIn(Action action)
	{
		if (IsUserAuthenticatedInSocialPlatform())
		{
			action();
			return;
		}

		Social.localUser.Authenticate((bool success) => {
			if (success)
			{
				action();
			}
		});
	}

	private string GetAgeAchievementId(int age)
	{
		switch (age)
		{
		case 4: return ConfigurationProperties.GP_ACHIEV_4;
		case 5: return ConfigurationProperties.GP_ACHIEV_5;
		case 6: return ConfigurationProperties.GP_ACHIEV_6;
		case 7: return ConfigurationProperties.GP_ACHIEV_7;
		case 8: return ConfigurationProperties.GP_ACHIEV_8;
		case 9: return ConfigurationProperties.GP_ACHIEV_9;
		case 10: return ConfigurationProperties.GP_ACHIEV_10;
		case 11: return ConfigurationProperties.GP_ACHIEV_11;
		case 12: return ConfigurationProperties.GP_ACHIEV_12;
		case 13: return ConfigurationProperties.GP_ACHIEV_13;
		case 14: return ConfigurationProperties.GP_ACHIEV_14;
		case 15: return ConfigurationProperties.GP_ACHIEV_15;
		case 16: return ConfigurationProperties.GP_ACHIEV_16;
		case 17: return ConfigurationProperties.GP_ACHIEV_17;
		default: return null;
		}
	}
}
