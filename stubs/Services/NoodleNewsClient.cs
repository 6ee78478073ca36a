// Stands in for the NoodleNews client: there is no session server, so there is no push campaign, no pending creative, no support id and no support response unless a test sets one.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class NoodleNewsClient
{
	public static bool PushCampaignAvailable;
	public static bool CreativePending;
	public static string SupportIdentifier;

	/// <summary>Support responses by id; each lists product ids separated by commas.</summary>
	public static readonly SortedDictionary<int, string> SupportResponses = new SortedDictionary<int, string>();

	public static event Action<bool> OnWillShowCreative;
	public static event Action<bool> OnDidDismissCreative;

	public static void StartSession(string store)
	{
		Debug.Log(string.Format("NoodleNews: no session server ({0})", store));
	}

	public static bool HasPushCampaign()
	{
		return PushCampaignAvailable;
	}

	public static void ShowPushCampaign()
	{
		PushCampaignAvailable = false;
		PresentCreative();
	}

	public static bool HasPendingCreative()
	{
		return CreativePending;
	}

	public static void ShowCreative()
	{
		CreativePending = false;
		PresentCreative();
	}

	public static void ShowMoreGames()
	{
		Debug.Log("NoodleNews: no more games without a session server");
	}

	public static string GetSupportIdentifier()
	{
		return SupportIdentifier;
	}

	/// <summary>The lowest id not yet acknowledged, or -1 when none is left.</summary>
	public static int GetSupportResponseId()
	{
		foreach (int id in SupportResponses.Keys)
			return id;
		return -1;
	}

	public static string GetSupportResponseContent(int id)
	{
		return SupportResponses[id];
	}

	public static void AcknowledgeSupportResponse(int id)
	{
		SupportResponses.Remove(id);
	}

	/// <summary>Shown and closed at once: it mutes the audio, then closes with no action taken.</summary>
	static void PresentCreative()
	{
		Debug.Log("NoodleNews: creative shown");
		OnWillShowCreative?.Invoke(true);
		OnDidDismissCreative?.Invoke(false);
	}
}
