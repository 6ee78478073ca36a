/*
 * Serializes player stats with BinaryFormatter, either to byte arrays or to .bin files under
 * Application.persistentDataPath, and ranks two saves. Every entry point first sets
 * MONO_REFLECTION_SERIALIZER, once per process, before any formatter is created. Failures are
 * logged and rethrown, so callers' catch blocks decide the outcome.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class PlayerStatsUtil {
    static bool envSet = false;

    public static byte[] SerializeToByteArray(PlayerStats.Data data)
    {
    	SetupEnv();
		try
		{
	        using (MemoryStream stream = new MemoryStream())
			{
				new BinaryFormatter().Serialize(stream, data);
	            return stream.ToArray();
	        }
		}
		catch (Exception e) 
		{
			Debug.LogError("[SaveGame] PlayerStatsUtil: Failed to serialize data to byte[] - " + e.Message + "\n" + e.StackTrace);
			throw e;
		}
    }
    
    public static PlayerStats.Data DeserializeFromByteArray(byte[] dataArr)
    {
    	SetupEnv();
		try
		{
	        using (MemoryStream stream = new MemoryStream(dataArr))
			{
				return (PlayerStats.Data) new BinaryFormatter().Deserialize(stream);
	        }	
		}
		catch (Exception e) 
		{
			Debug.LogError("[SaveGame] PlayerStatsUtil: Failed to deserialize data from byte[] - " + e.Message + "\n" + e.StackTrace);
			throw e;
		}    
    }

	public static void SerializeToFile(PlayerStats.Data data, string filename)
	{
		SetupEnv();
		try
		{
			string persistentDataPath = Application.persistentDataPath;

			string path = persistentDataPath + "/" + filename + ".bin";
			// Writes to a .tmp file first and only then replaces the .bin, so a failed write
			// leaves the previous save untouched. The delete before the move is needed because
			// File.Move fails when the destination exists.
			string tempPath = persistentDataPath + "/" + filename + ".tmp";
			
			using (FileStream file = File.Create(tempPath))
			{
				new BinaryFormatter().Serialize(file, data);
			}

			if (File.Exists(path))
			{
				File.Delete(path);
			}

			File.Move(tempPath, path);
		}
		catch(Exception e)
		{
			Debug.LogError("[SaveGame] PlayerStatsUtil: Failed to serialize data to file - " + e.Message + "\n" + e.StackTrace);
			throw e;
		}
	}
	
	public static PlayerStats.Data DeserializeFromFile(string filename)
	{
		SetupEnv();
		try
		{
			using (FileStream file = File.Open(Application.persistentDataPath + "/" + filename + ".bin", FileMode.Open))
			{
				return (PlayerStats.Data)new BinaryFormatter().Deserialize(file);
			}
		}
		catch(Exception e)
		{
			Debug.LogError("[SaveGame] PlayerStatsUtil: Failed to deserialize data from file - " + e.Message + "\n" + e.StackTrace);
			throw e;
		}
	}
	
	public static bool SaveFileExists(string filename)
	{
		return File.Exists(Application.persistentDataPath + "/" + filename + ".bin");
	}

	/// <summary>
	/// True when dataA is strictly better: a higher m_AgeId, or the same age with more played time.
	/// Example: age 2 beats age 1 at any played time; equal data returns false.
	/// </summary>
	public static bool CompareData(PlayerStats.Data dataA, PlayerStats.Data dataB)
	{
		return dataA.m_AgeId > dataB.m_AgeId || (dataA.m_AgeId == dataB.m_AgeId && dataA.m_PlayedTime > dataB.m_PlayedTime);
	}

	private static void SetupEnv()
	{
		if (!envSet)
		{
			Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
			envSet = true;
		}
	}
}
