using UnityEngine;

/// <summary>
/// The 13 tutorials (0..12), one active at a time, each started once. Board and map input wait
/// while one is active, so every tutorial also ends without its own action: any at a switch to the
/// other screen, and 2, 7, 11 and 12 at the next press, because no caller finishes 2 and 12, and the
/// windows of 7 and 11 can close without their action in the first game, which has no way to the
/// map.
/// </summary>
public class TutorialSystem : MonoBehaviour
{
	private static TutorialSystem m_Instance = null;

	public enum TutorialIds
	{
		TI_COLLECT_ENERGY	= 4,
		TI_UNLOCK			= 5,
		TI_FIRST_PRODUCTION	= 10
	}

	public enum TutorialId
	{
		TUTORIAL_ID_MAP_TAP_RADIAL_MENU_BUTTON	= 2,
		TUTORIAL_ID_MAP_INDICATES_AGE			= 3,
		TUTORIAL_ID_OUT_OF_ENERGY_REFILLED		= 7,
		TUTORIAL_ID_AD_IS_NEEDED				= 11,
		TUTORIAL_ID_AD_IS_NEEDED_FOLLOW_UP		= 12
	}

	public class TutorialDef
	{
		public enum State { ST_NOT_STARTED, ST_ACTIVE, ST_FINISHED }

		public State	m_State = State.ST_NOT_STARTED;
		public bool		m_Gameplay;			// shown on the board screen, else on the map
		public bool		m_EndsOnPress;		// ends at the next press

		public TutorialDef(bool gameplay, bool endsOnPress)
		{
			m_Gameplay		= gameplay;
			m_EndsOnPress	= endsOnPress;
		}
	}

	/// <summary>
	/// Hint objects indexed by tutorial id, each shown while its tutorial is active; null for none.
	/// </summary>
	public GameObject[] m_Hints;

	private TutorialDef[]	m_Tutorials;
	private int				m_ActiveIdx = -1;
	private Listener		m_Listener;

	public static TutorialSystem Instance
	{
		get
		{
			if (m_Instance == null)
				m_Instance = FindObjectOfType<TutorialSystem>();

			return m_Instance;
		}
	}

	void Awake()
	{
		m_Tutorials = new TutorialDef[]
		{
			new TutorialDef(true,	false),		// 0  board: slide (3, 1) left
			new TutorialDef(true,	false),		// 1  board: slide (3, 3) up
			new TutorialDef(true,	true),		// 2  radial menu button
			new TutorialDef(false,	false),		// 3  the map indicates the age
			new TutorialDef(false,	false),		// 4  collect at the cell tower
			new TutorialDef(false,	false),		// 5  an unlocked building: construct
			new TutorialDef(false,	false),		// 6  the construct window
			new TutorialDef(true,	true),		// 7  out of energy: refill
			new TutorialDef(false,	false),		// 8  complete the construction
			new TutorialDef(false,	false),		// 9  play
			new TutorialDef(false,	false),		// 10 collect the first production
			new TutorialDef(true,	true),		// 11 the shop's free UFO
			new TutorialDef(true,	true),		// 12 drag the UFO
		};

		// A tutorial saved as processed is not shown again.
		for (int i = 0; i < m_Tutorials.Length; ++i)
		{
			if (PlayerStats.Instance.GetTutorialData(i).m_Processed)
				m_Tutorials[i].m_State = TutorialDef.State.ST_FINISHED;
		}

		m_Listener = new Listener(this);
		GameEventDispatcher.Instance.AttachListener(m_Listener);
	}

	void OnDestroy()
	{
		GameEventDispatcher.Instance.DetachListener(m_Listener);
	}

	void Update()
	{
		if (m_ActiveIdx != -1 && m_Tutorials[m_ActiveIdx].m_EndsOnPress && Input.GetMouseButtonDown(0))
			FinishTutorial(m_ActiveIdx);
	}

	public int GetActiveTutorialIdx()
	{
		return m_ActiveIdx;
	}

	public int GetTutorialsCount()
	{
		return m_Tutorials.Length;
	}

	public TutorialDef.State GetTutorialState(int idx)
	{
		return m_Tutorials[idx].m_State;
	}

	/// <summary>
	/// Refused while another tutorial is active, for a tutorial started before, and for the radial
	/// menu tutorial until the radial menu is shown.
	/// </summary>
	public bool StartTutorial(int idx)
	{
		if (m_ActiveIdx != -1 || m_Tutorials[idx].m_State != TutorialDef.State.ST_NOT_STARTED)
			return false;

		if (idx == (int)TutorialId.TUTORIAL_ID_MAP_TAP_RADIAL_MENU_BUTTON && !PlayerStats.Instance.GamePlayTutorialFinished)
			return false;

		m_Tutorials[idx].m_State = TutorialDef.State.ST_ACTIVE;
		m_ActiveIdx = idx;
		SetHintActive(idx, true);
		return true;
	}

	/// <summary>
	/// Acts only on the active tutorial.
	/// </summary>
	public bool FinishTutorial(int idx)
	{
		if (idx != m_ActiveIdx)
			return false;

		m_Tutorials[idx].m_State = TutorialDef.State.ST_FINISHED;
		m_ActiveIdx = -1;
		SetHintActive(idx, false);

		AnalyticsHelper.Instance.TutorialFinished(idx);
		return true;
	}

	void FinishActiveTutorialOfScreen(bool gameplay)
	{
		if (m_ActiveIdx != -1 && m_Tutorials[m_ActiveIdx].m_Gameplay == gameplay)
			FinishTutorial(m_ActiveIdx);
	}

	void SetHintActive(int idx, bool active)
	{
		if (m_Hints != null && idx < m_Hints.Length && m_Hints[idx] != null)
			m_Hints[idx].SetActive(active);
	}

	class Listener : IGameEventListener
	{
		TutorialSystem m_Parent;

		public Listener(TutorialSystem parent)
		{
			m_Parent = parent;
		}

		/// <summary>
		/// The second board swipe comes on the turn after the first, in the first game only.
		/// </summary>
		public override void NewTurnStarted()
		{
			if (m_Parent.GetTutorialState(0) == TutorialDef.State.ST_FINISHED && !PlayerStats.Instance.GamePlayPrimaryTutorialFinished)
				m_Parent.StartTutorial(1);
		}

		public override void MapActivated()
		{
			m_Parent.FinishActiveTutorialOfScreen(true);
		}

		public override void GameplayActivated()
		{
			m_Parent.FinishActiveTutorialOfScreen(false);
		}
	}
}
