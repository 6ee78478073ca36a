/*
 * Broadcasts game events to registered IGameEventListener objects through one lazily created
 * shared instance. Listeners call AttachListener, and game code calls the event method of the same
 * name, which passes its arguments to each listener in the order they were attached. Every
 * broadcast method follows the same loop, so a new event needs a matching listener method and a
 * loop here.
 */
using UnityEngine;
using System.Collections;

public class GameEventDispatcher
{
	private static GameEventDispatcher m_Instance;

	/// <summary>
	/// Untyped list; each broadcast casts its entries to IGameEventListener in the foreach.
	/// </summary>
	ArrayList m_GameEventListeners;

	/// <summary>
	/// The constructor is private, so Instance is the only way to get a dispatcher.
	/// </summary>
	private GameEventDispatcher() 
	{ 
		m_GameEventListeners = new ArrayList (); 
	}

	public static GameEventDispatcher Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = new GameEventDispatcher();
			}
			return m_Instance;
		}
	}
	
	/// <summary>
	/// Listeners already in the list are skipped, so a listener attached twice still receives each
	/// event only once.
	/// </summary>
	public void AttachListener(IGameEventListener listener)
	{
		if (!m_GameEventListeners.Contains (listener))
		{
			m_GameEventListeners.Add (listener);
		}
	}

	/// <summary>
	/// Removing a listener that is not attached does nothing.
	/// </summary>
	public void DetachListener(IGameEventListener listener)
	{
		m_GameEventListeners.Remove (listener);
	}

	/// <summary>
	/// A foreach over the ArrayList throws InvalidOperationException if a listener attaches or
	/// detaches while the loop runs, so handlers must leave the list unchanged during a broadcast;
	/// the same holds for every method below.
	/// </summary>
	public void TokensGroupDestroyed(int group, Vec2Int originIJ, int tokensInGroup)
	{
		foreach (IGameEventListener listener in m_GameEventListeners)
		{
			listener.TokensGroupDestroyed(group, originIJ, tokensInGroup);
		}
	}

	public void TokenDestroyed(int group, Vec2Int ij)
	{
		foreach (IGameEventListener listener in m_GameEventListeners)
		{
			listener.TokenDestroyed(group, ij);
		}
	}

	public void TokensMoved(Vec2Int ij, Vec2Int direction)
	{
		foreach (IGameEventListener listener in m_GameEventListeners)
		{
			listener.TokensMoved(ij, direction);
		}
	}

	public virtual void TokenSpawnedAfterMatch(int group, Vec2Int ij)
	{
		foreach (IGameEventListener listener in m_GameEventListeners)
		{
			listener.TokenSpawnedAfterMatch(group, ij);
		}
	}

	public void GameOver()
	{
		foreach (IGameEventListener listener in m_GameEventListeners)
		{
			listener.GameOver();
		}
	}
	
	public void NewAgeAchieved()
	{
		foreach (IGameEventListener listener in m_GameEventListeners)
		{
			listener.NewAgeAchieved();
		}
	}

	public void OutOfEnergy()
	{
		foreach (IGameEventListener listener in m_GameEventListeners)
		{
			listener.OutOfEnergy();
		}
	}

	public void BuildingSelected(int id)
	{
		foreach (IGameEventListener listener in m_GameEventListeners)
		{
			listener.BuildingSelected(id);
		}
	}

	public void BuildingStateChanged(int id)
	{
		foreach (IGameEventListener listener in m_GameEventListeners)
		{
			listener.BuildingStateChanged(id);
		}
	}

	public void BuildingConstructed(int id)
	{
		foreach (IGameEventListener listener in m_GameEventListeners)
		{
			listener.BuildingConstructed(id);
		}
	}

	public void BuildingResourceGlobalLimitReached(int id)
	{
		foreach (IGameEventListener listener in m_GameEventListeners)
		{
			listener.BuildingResourceGlobalLimitReached(id);
		}
	}

	public void BuildingResourceCollected(int ID)
	{
		foreach (IGameEventListener listener in m_GameEventListeners)
		{
			listener.BuildingResourceCollected (ID);
		}
	}

	public void ComboHappened(int count)
	{
		foreach (IGameEventListener listener in m_GameEventListeners)
		{
			listener.ComboHappened(count);
		}
	}

	public void TokenDestroyerActivated(Vec2Int ij)
	{
		foreach (IGameEventListener listener in m_GameEventListeners)
		{
			listener.TokenDestroyerActivated(ij);
		}
	}

	public void NewGameStarted()
	{
		foreach (IGameEventListener listener in m_GameEventListeners)
		{
			listener.NewGameStarted();
		}
	}

	public void NewTurnStarted()
	{
		foreach (IGameEventListener listener in m_GameEventListeners)
		{
			listener.NewTurnStarted();
		}
	}

	public virtual void AppResumed()
	{
		foreach (IGameEventListener listener in m_GameEventListeners)
		{
			listener.AppResumed();
		}
	}

	public virtual void MapActivated()
	{
		foreach (IGameEventListener listener in m_GameEventListeners)
		{
			listener.MapActivated();
		}
	}

	public virtual void GameplayActivated()
	{
		foreach (IGameEventListener listener in m_GameEventListeners)
		{
			listener.GameplayActivated();
		}
	}
}
