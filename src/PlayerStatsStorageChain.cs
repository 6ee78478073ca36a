/*
 * Composes several storages into a singly linked list and runs each operation across them strictly
 * one after another; each next call starts from the previous storage's callback. A save succeeds
 * if any storage succeeds. A load collects every result and picks the best successful one by
 * CompareData. ContainsBetterData loads through the chain and reports whether that best copy beats
 * the caller's data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerStatsStorageChain : PlayerStatsStorage
{
	public PlayerStatsStorageChain()
	{
	}
	
	public void Add(PlayerStatsStorage storage)
	{
		// Appends at the tail, so operations visit storages in insertion order.
		if (m_Head == null)
		{
			m_Head = new StorageItem(storage);
			m_Tail = m_Head;
		}
		else
		{		
			m_Tail.next = new StorageItem(storage);
			m_Tail = m_Tail.next;
		}
	}
	
	public void SaveAsync(PlayerStats.Data data, Action<bool> callback)
	{
		// With no storages added the result list is empty, and the merged result is false.
		SaveAsync(data, m_Head, new List<bool>(), results => {
            bool result = MergeResults(results);
            callback(result);
		});
	}
	
	public void LoadAsync(Action<bool, PlayerStats.Data> callback)
	{
		LoadAsync(m_Head, new List<Pair<bool, PlayerStats.Data>>(), results => {
           int resultsCount = 0; 
           foreach (Pair<bool, PlayerStats.Data> result in results)
           {
               if (result.First)
               {
                   ++resultsCount;
               }
           }
           
           Debug.Log(String.Format("[SaveGame] Found {0} saved games", resultsCount));
           
           int index = 0;           
           foreach (Pair<bool, PlayerStats.Data> result in results)
           {
               if (result.First)
               {
                   Debug.Log(String.Format("[SaveGame] #{0} played time - {1}", index++, CommonUtils.formatTime(result.Second.m_PlayedTime)));
               }
           }
           
           // Example: successes with ages 1 and 2 pick age 2 whatever their order.
           Pair<bool, PlayerStats.Data> mergedResult = MergeResults(results);
           
           if (mergedResult.First)
           {
               Debug.Log(String.Format("[SaveGame] Chose the one with played time {0}", CommonUtils.formatTime(mergedResult.Second.m_PlayedTime)));
           }
           
           callback(mergedResult.First, mergedResult.Second);
		});
	}
	
	public void ContainsBetterData(PlayerStats.Data currentData, Action<bool, PlayerStats.Data> callback)
	{
		LoadAsync((result, data) => {
		       if (result)
		       {
		           // True only if the loaded data is strictly better. Equal data reports false but
		           // still passes the loaded data back.
		           callback(PlayerStatsUtil.CompareData(data, currentData), data);
		       }
		       else
		       {
		           callback(false, default(PlayerStats.Data));
		       }
		});
	}
	
	private class StorageItem
	{
		public PlayerStatsStorage 	storage;
		public StorageItem			next;
		
		public StorageItem(PlayerStatsStorage storage)
		{
			this.storage = storage;
		}
	}
	
	StorageItem m_Head;
	StorageItem m_Tail;	
		
	/// <summary>
	/// Recurses from each storage's callback. If a storage never calls back, the chain stalls and
	/// the final callback never runs.
	/// </summary>
	private void SaveAsync(PlayerStats.Data data, StorageItem storageItem, List<bool> results, Action<List<bool>> callback)
	{
		if (storageItem != null)
		{
			storageItem.storage.SaveAsync(data, result => {
			    results.Add(result);
				SaveAsync(data, storageItem.next, results, callback);		
			});
		}
		else
		{
			callback(results);
		}
	}
	
	private void LoadAsync(StorageItem storageItem, List<Pair<bool, PlayerStats.Data>> results, Action<List<Pair<bool, PlayerStats.Data>>> callback)
	{
		if (storageItem != null)
		{
			storageItem.storage.LoadAsync((result, data) => {
				results.Add(new Pair<bool, PlayerStats.Data>(result, data));
				LoadAsync(storageItem.next, results, callback);
			});
		}
		else
		{
			callback(results);
		}
	}

    /// <summary>
    /// Logical OR over the results; empty input gives false.
    /// </summary>
    private bool MergeResults(List<bool> results)
    {
        foreach (bool result in results)
        {
            if (result)
            {
                return true;
            }
        }
        
        return false;
    }
    
	/// <summary>
	/// Keeps the first successful entry and replaces it only with a strictly better one, so on ties
	/// the earliest storage wins. With no success it returns false and default data.
	/// </summary>
	private Pair<bool, PlayerStats.Data> MergeResults(List<Pair<bool, PlayerStats.Data>> results)
	{                
		// Resolve conflicts using age and played time criteria
		Pair<bool, PlayerStats.Data> result = null;

		foreach(Pair<bool, PlayerStats.Data> pair in results)
		{
		    if (pair.First)
		    {
		        if (result == null || PlayerStatsUtil.CompareData(pair.Second, result.Second))
		        {
		            result = pair;
		        }
		    }
		}

		return result != null ? result : new Pair<bool, PlayerStats.Data>(false, default(PlayerStats.Data));
	}
}
