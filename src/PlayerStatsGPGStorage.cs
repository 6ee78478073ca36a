/*
 * Stores player stats in a Play Games saved game. Each save or load first opens the named slot
 * with manual conflict resolution, then commits or reads binary data. Results reach callers only
 * through callbacks, each reporting success or failure once. Saving is refused until a load has
 * read successfully from the cloud, tracked in m_DataRetrievedFromCloud, so nothing is written
 * before this instance has seen the cloud copy.
 */
using System;
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

public class PlayerStatsGPGStorage : PlayerStatsStorage
{
	private const string filename = "gpg-properties";
	
	/// <summary>
	/// Set by any successful read and never cleared; it gates SaveAsync.
	/// </summary>
	private bool m_DataRetrievedFromCloud = false;
	
	public void SaveAsync(PlayerStats.Data data, Action<bool> callback)
	{
		OpenSavedGame((success, gameMetadata) => {
			// A successful open is not enough; the save also needs an earlier successful read.
			if (success && m_DataRetrievedFromCloud)
			{
				SaveGame(gameMetadata, data, callback);
			}
			else
			{
				callback(false);
			}
		});
	}

	public void LoadAsync(Action<bool, PlayerStats.Data> callback)
	{
		OpenSavedGame((success, gameMetadata) => {
			if (success)
			{
				LoadSavedGame(gameMetadata, callback);
			}
			else
			{
				callback(false, default(PlayerStats.Data));
			}
		});       
	}
	
	private void OpenSavedGame(Action<bool, ISavedGameMetadata> callback)
	{
		// Signed-out users fail immediately without calling the platform.
		if (!Social.localUser.authenticated)
		{
			callback(false, null);
			return;
		}
			
		try
		{
			// Passes true so conflicting versions arrive with their data, which
			// ManualConflictResolutionCallback deserializes and compares.
			PlayGamesPlatform.Instance.SavedGame.OpenWithManualConflictResolution(filename, DataSource.ReadCacheOrNetwork, true, ManualConflictResolutionCallback, (status, metedata) => {
			      bool result = status == SavedGameRequestStatus.Success;
			      Log(result, String.Format("[SaveGame][GPG] OpenWithManualConflictResolution {0}", status));
			      callback(result, metedata);
			});
		}
		catch(Exception ex)
		{
			Debug.LogError(String.Format("[SaveGame][GPG] Failed to open saved game: {0}", ex));
			callback(false, null);
		}
	}
	
	/// <summary>
	/// Picks which of two conflicting versions to keep, treating null or unparsable bytes as
	/// unusable. If both parse, CompareData decides. Example: ages 3 vs 2 keeps original, while
	/// equal ages with played time 100 vs 200 keeps unmerged, as does an exact tie. If only
	/// unmerged parses it wins; otherwise original is chosen even when it failed to parse.
	/// </summary>
	private void ManualConflictResolutionCallback(IConflictResolver resolver, ISavedGameMetadata original, byte[] originalDataRaw, ISavedGameMetadata unmerged, byte[] unmergedDataRaw)
	{
		Debug.Log(String.Format("[SaveGame][GPG] Resolve conflicts: {0} vs {1} total play time", original.TotalTimePlayed, unmerged.TotalTimePlayed.ToString()));
		
		PlayerStats.Data originalData = new PlayerStats.Data();
		PlayerStats.Data unmergedData = new PlayerStats.Data();
		
		bool originalDataValid = false;
		bool unmergedDataValid = false;
		
		if (originalDataRaw != null)
		{
			try
			{
				originalData = PlayerStatsUtil.DeserializeFromByteArray(originalDataRaw);
				originalDataValid = true;
			}
			catch (Exception) {}
		}

		if (unmergedDataRaw != null)
		{
			try
			{
				unmergedData = PlayerStatsUtil.DeserializeFromByteArray(unmergedDataRaw);
				unmergedDataValid = true;
			}
			catch (Exception) {}
		}

		if (originalDataValid && unmergedDataValid)
		{
			if (PlayerStatsUtil.CompareData(originalData, unmergedData))
			{
				resolver.ChooseMetadata(original);
			}
			else 
			{
				resolver.ChooseMetadata(unmerged);
			}
		}
		else if (unmergedDataValid)
		{
			resolver.ChooseMetadata(unmerged);
		}
		else
		{
			resolver.ChooseMetadata(original);
		}
	}
	
	private void SaveGame(ISavedGameMetadata gameMetadata, PlayerStats.Data data, Action<bool> callback)
	{
		try
		{
			byte[] dataArr = PlayerStatsUtil.SerializeToByteArray(data);
			
			ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

			// Played time is taken from data.m_PlayedTime in seconds; the description stamps local
			// time.
			SavedGameMetadataUpdate update = new SavedGameMetadataUpdate.Builder()
				.WithUpdatedPlayedTime(TimeSpan.FromSeconds(data.m_PlayedTime))
				.WithUpdatedDescription("Saved game at " + DateTime.Now)
				.Build();
			
			savedGameClient.CommitUpdate(gameMetadata, update, dataArr, (status, game) => {
			      bool result = status == SavedGameRequestStatus.Success;
			      Log(result, String.Format("[SaveGame][GPG] CommitUpdate {0}", status));
			      callback(result);
			});
		}
		catch(Exception ex)
		{
			Debug.LogError(String.Format("[SaveGame][GPG] Failed to save game: {0}", ex));
			callback(false);
		}
	}
	
	private void LoadSavedGame(ISavedGameMetadata gameMetadata, Action<bool, PlayerStats.Data> callback)
	{	
		try
		{
			PlayGamesPlatform.Instance.SavedGame.ReadBinaryData(gameMetadata, (status, savedData) => {
			       bool result = status == SavedGameRequestStatus.Success;
			       // Only ever sets the flag, so a failed read leaves an earlier success in place.
			       m_DataRetrievedFromCloud |= result;
			       Log(result, String.Format("[SaveGame][GPG] ReadBinaryData {0}", status));			       
			       
			       bool isValid = false;
			       PlayerStats.Data data = new PlayerStats.Data();
			       
			       if (result && savedData != null)
			       {
			           try
			           {
			               data = PlayerStatsUtil.DeserializeFromByteArray(savedData);
			               isValid = true;
			           }
			           catch (Exception) {}
			       }
			       else if (result && savedData == null)
			       {
			           Debug.Log("[SaveGame][GPG] No data saved to the Cloud yet");
			       }
			       
			       // Data is a fresh instance unless deserialization succeeded.
			       callback(isValid, data);
			});	

		}			
		catch(Exception ex)
		{
			Debug.LogError(String.Format("[SaveGame][GPG] Failed to load saved game: {0}", ex));
			callback(false, default(PlayerStats.Data));
		}
	}
	
	/// <summary>
	/// Logs at info level on success and at error level otherwise.
	/// </summary>
	private static void Log(bool info, string message)
	{
		if (info)
		{
			Debug.Log(message);
		}
		else
		{
			Debug.LogError(message);
		}
	}
}
