/*
 * Turns game happenings into named analytics events sent through AnalyticsWrapper, with no event
 * data attached. The overridden listener callbacks fire from dispatched game events once the
 * singleton has attached itself. The public non-override methods must be called directly by the
 * code where the action happens. Numbered events append their argument to the name, so
 * BuildingConstructed(3) sends BuildingConstructed_3.
 */
using UnityEngine;

public class AnalyticsHelper : IGameEventListener
{
	private static AnalyticsHelper m_Instance = null;

	/// <summary>
	/// Attaching happens only in this constructor, so events dispatched before the first Instance
	/// access are not reported.
	/// </summary>
	private AnalyticsHelper()
	{
		GameEventDispatcher.Instance.AttachListener(this);
	}
	
	public static AnalyticsHelper Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = new AnalyticsHelper();
			}
			
			return m_Instance;
		}
	}

	public override void NewAgeAchieved()
	{
		// The age is read from PlayerStats when the event fires rather than passed in, so
		// PlayerStats must already hold the new age when this runs.
		var ageId = (int)PlayerStats.Instance.AgeId;
		var eventName = string.Format("AgeAchieved_{0}", ageId);
		AnalyticsWrapper.CustomEvent(eventName, null);
	}

	public override void BuildingConstructed(int id)
	{
		var eventName = string.Format("BuildingConstructed_{0}", id);
		AnalyticsWrapper.CustomEvent(eventName, null);
	}

	public override void GameOver()
	{
		AnalyticsWrapper.CustomEvent("GameOver", null);
	}
	
	public override void OutOfEnergy()
	{
		AnalyticsWrapper.CustomEvent("OutOfEnergy", null);
	}

	public void CharactersShopOpened()
	{
		AnalyticsWrapper.CustomEvent("CharactersShopOpened", null);
	}

	public void CrystalsShopOpened()
	{
		AnalyticsWrapper.CustomEvent("CrystalsShopOpened", null);
	}

	public void GameSessionRestarted()
	{
		AnalyticsWrapper.CustomEvent("GameSessionRestarted", null);
	}

	public void EnergyRefilledForCrystals()
	{
		AnalyticsWrapper.CustomEvent("EnergyRefilledForCrystals", null);
	}

	public void EnergyRefilledByRewardedAd()
	{
		AnalyticsWrapper.CustomEvent("EnergyRefilledByRewardedAd", null);
	}

	public void TutorialFinished(int id)
	{
		var eventName = string.Format("TutorialFinished_{0}", id);
		AnalyticsWrapper.CustomEvent(eventName, null);
	}

	public void CrystalsPackBought(int id)
	{
		var eventName = string.Format("CrystalsPackBought_{0}", id);
		AnalyticsWrapper.CustomEvent(eventName, null);
	}

	/// <summary>
	/// The argument is only formatted into the name; nothing here checks it.
	/// </summary>
	public void CharacterBought(int ageId)
	{
		var eventName = string.Format("CharacterBought_{0}", ageId);
		AnalyticsWrapper.CustomEvent(eventName, null);
	}

	public void BuildingConstructedForCrystals(int ageId)
	{
		var eventName = string.Format("BuildingConstructedForCrystals_{0}", ageId);
		AnalyticsWrapper.CustomEvent(eventName, null);
	}

	public void BuildingProductionBoostedForCrystals(int ageId)
	{
		var eventName = string.Format("BuildingProductionBoostedForCrystals_{0}", ageId);
		AnalyticsWrapper.CustomEvent(eventName, null);
	}

	public void LeaderboardOpened()
	{
		AnalyticsWrapper.CustomEvent("LeaderboardOpened", null);
	}

	public void AchievementsOpened()
	{
		AnalyticsWrapper.CustomEvent("AchievementsOpened", null);
	}

	public void AppRated()
	{
		AnalyticsWrapper.CustomEvent("AppRated", null);
	}

	public void FacebookOpened()
	{
		AnalyticsWrapper.CustomEvent("FacebookOpened", null);
	}

	public void ResultShared()
	{
		AnalyticsWrapper.CustomEvent("ResultShared", null);
	}
}
