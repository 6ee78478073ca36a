/*
 * Simulates a cloud backend with a local file and succeeds only while the user is signed in to the
 * social platform. Saving runs synchronously. Loading waits kLoadDelay seconds on a coroutine
 * hosted by AppStateController before it checks sign-in and reads the file.
 */
using System;
using UnityEngine;

public class PlayerStatsFakeCloudStorage : PlayerStatsStorage 
{
	private const float kOpenDelay = 2.5f;
	private const float kLoadDelay = 2.5f;

	private const string kFilename = "fake-cloud-properties";

	public void SaveAsync(PlayerStats.Data data, Action<bool> callback)
	{
		try
		{
			if (SocialUtils.Instance.IsUserAuthenticatedInSocialPlatform())
			{
				PlayerStatsUtil.SerializeToFile(data, kFilename);
				callback(true);
			}
			else
			{
				callback(false);
			}
		}
		catch (Exception) 
		{
			callback(false);
		}
	}
	
	public void LoadAsync(Action<bool, PlayerStats.Data> callback)
	{
		// The delayed lambda needs AppStateController to stay alive. Every path calls back exactly
		// once, with default data on any failure.
		AppStateController.Instance.StartCoroutine(CoroutineUtil.WaitForSecondsAndRun(kLoadDelay, () => {
			if (SocialUtils.Instance.IsUserAuthenticatedInSocialPlatform())
			{
				if (PlayerStatsUtil.SaveFileExists(kFilename))
				{
					try
					{
						PlayerStats.Data data = PlayerStatsUtil.DeserializeFromFile(kFilename);
						callback(true, data);
					}
					catch(Exception) 
					{
						callback(false, default(PlayerStats.Data));
					}

				}
				else
				{
					Debug.Log("[SaveGame][FakeCloud] Savegame does not exist yet");
					callback(false, default(PlayerStats.Data));
				}
			}
			else
			{
				callback(false, default(PlayerStats.Data));
			}
		}));
	}
}
