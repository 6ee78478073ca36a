/*
 * Switches the app between map and gameplay by toggling the two root objects held by Glue, showing
 * the transition screen and notifying the dispatcher. On start, players who have not finished the
 * gameplay tutorial go straight into gameplay, resuming a saved session if one is in progress.
 */
using UnityEngine;

public class AppStateController : MonoBehaviour
{
	private static AppStateController m_Instance = null;

	public enum State
	{
		ST_MAP,
		ST_GAMEPLAY
	}
	
	private State m_CurrentState;
	public TransitionScreen m_TransitionScreen;

	public static AppStateController Instance
	{
		get
		{
			// Looked up once from the scene and then cached.
			if (m_Instance == null )
				m_Instance = FindObjectOfType<AppStateController>();
			
			return m_Instance;
		}
	}
	
	void Start ()
	{
		if (PlayerStats.Instance.GamePlayTutorialFinished)
		{
			ActivateMapState();
		}
		else
		{
			ActivateGamePlayState();
			var sessionInProgress = PlayerStats.Instance.SessionInProgress;
			if (sessionInProgress)
			{
				Match3.Instance.RestoreLevel();
			}
			else
			{
				Match3.Instance.StartLevel();
			}
		}
	}

	public void ActivateMapState()
	{
		m_CurrentState = State.ST_MAP;

		Glue.Instance.m_MapStateObject.SetActive(true);
		Glue.Instance.m_GameStateObject.SetActive(false);
		m_TransitionScreen.Enable();

		// Listeners such as AdManager override this event to try an interstitial.
		GameEventDispatcher.Instance.MapActivated();
	}

	public void ActivateGamePlayState()
	{
		m_CurrentState = State.ST_GAMEPLAY;
		
		Glue.Instance.m_GameStateObject.SetActive(true);
		Glue.Instance.m_MapStateObject.SetActive(false);
		m_TransitionScreen.Enable();

		GameEventDispatcher.Instance.GameplayActivated();
	}
	
	public State CurrentState()
	{
		return m_CurrentState;
	}
}
