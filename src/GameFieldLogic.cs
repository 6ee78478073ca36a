/*
 * Runs a match-three turn loop as a timed state machine over the game field. Update adds frame
 * time to the current state and, once a state's lifetime passes, DeactivateCurrentState asks
 * OnStateDeactivate for the next state and OnStateActivate performs its entry work, which may
 * chain further states at once. Player input (ShiftObjectsToTheEnd, DestroyTokenAsync) is accepted
 * only in ST_WAIT_PLAYER_ACTION, and that state is left only through those calls. Matching uses a
 * flood fill guarded by per-cell traverse flags; groups of three or more collapse into one token
 * of the next group. The field is saved to PlayerStats on every return to waiting and read back by
 * RestoreLevel.
 */
using System;
using UnityEngine;

public class GameFieldLogic
{
	/// <summary>
	/// Values double as indices into m_States, so their order must match the array built in the
	/// constructor.
	/// </summary>
	public enum LogicState
	{
		ST_NONE,
		ST_RESTORING_GAME,
		ST_WAIT_PLAYER_ACTION,

		ST_OBJECTS_RELOCATION,
		ST_OBJECTS_GENERATION,
		ST_OBJECTS_MATCHING,
		ST_OBJECTS_UPGRADING,
		ST_OBJECTS_EXTRA_MATCHING,
		ST_OBJECTS_EXTRA_UPGRADING,
		ST_OBJECTS_REMOVING_STAGE0,
		ST_OBJECTS_REMOVING_STAGE1,

		ST_NUM
	};

	/// <summary>
	/// A negative m_LifeTime means the state never expires by time and is left only by an explicit
	/// DeactivateCurrentState call.
	/// </summary>
	private struct StateDef
	{
		public LogicState	m_State;
		public float		m_ElapsedTime;
		public float		m_LifeTime;

		public StateDef(LogicState state, float lifeTime)
		{
			m_State			= state;
			m_ElapsedTime	= 0;
			m_LifeTime		= lifeTime;
		}
	};

	private Match3				m_Match3;
	private LogicState			m_CurrentState = LogicState.ST_WAIT_PLAYER_ACTION;
	private StateDef[]			m_States;

	/// <summary>
	/// Carry the result of the matching step into the following upgrading step, which skips itself
	/// when the flag is false.
	/// </summary>
	private bool				m_NeedStObjectsUpgradeAnim;
	private bool				m_NeedStObjectsExtraUpgradeAnim;

	private int					m_TurnId;
	/// <summary>
	/// Counts tokens spawned from matches during one chain; reported as a combo on the next entry
	/// to waiting, then reset.
	/// </summary>
	private int					m_TokensSpawnedAfterMatchCount;

	/// <summary>
	/// Set by DestroyTokenAsync and consumed on entry to ST_OBJECTS_REMOVING_STAGE1.
	/// </summary>
	private Vec2Int				m_DestroyTokenAsyncCoord;

	public GameFieldLogic(Match3 match3)
	{
		m_Match3 = match3;

		// Index equals enum value, e.g. m_States[3] is ST_OBJECTS_RELOCATION lasting 0.5 s; a
		// lifetime of 0 ends the state on the first frame with positive delta time.
		m_States = new StateDef[]
		{
			new StateDef(LogicState.ST_NONE,							-1.0f),
			new StateDef(LogicState.ST_RESTORING_GAME,					-1.0f),
			new StateDef(LogicState.ST_WAIT_PLAYER_ACTION,				-1.0f),
			new StateDef(LogicState.ST_OBJECTS_RELOCATION,				 0.5f),
			new StateDef(LogicState.ST_OBJECTS_GENERATION,				 0.0f),
			new StateDef(LogicState.ST_OBJECTS_MATCHING,				 0.5f),
			new StateDef(LogicState.ST_OBJECTS_UPGRADING,				 0.5f),
			new StateDef(LogicState.ST_OBJECTS_EXTRA_MATCHING,			 0.5f),
			new StateDef(LogicState.ST_OBJECTS_EXTRA_UPGRADING,			 0.5f),
			new StateDef(LogicState.ST_OBJECTS_REMOVING_STAGE0,			 1.0f),
			new StateDef(LogicState.ST_OBJECTS_REMOVING_STAGE1,			 1.0f),
		};
	}

	public LogicState	CurrentState	{ get { return m_CurrentState;	}}
	public int			TurnId			{ get { return m_TurnId;		}}
	public bool			Initialized		{ get; set; }

	public void StartLevel()
	{
		// Clearing first recomputes m_Hole for every cell, which SetupFieldVisual then reads to
		// size and centre the field.
		ClearGameField();
		SetupFieldVisual();

		m_TurnId =
		m_TokensSpawnedAfterMatchCount = 0;

		m_Match3.PlayerStats.Scores			= 0;
		m_Match3.PlayerStats.LargeGroupId	= 0;
        m_Match3.PlayerStats.SessionInProgress = true;

        m_Match3.GameFieldSpawner.SpawnInitialTokens();

        PlayerStats.Instance.GameNum++;

        // Activating with ST_NONE as the previous state counts as a new turn, so TurnId becomes 1
        // and the empty field state is saved.
        m_CurrentState = LogicState.ST_WAIT_PLAYER_ACTION;
		OnStateActivate(m_CurrentState, LogicState.ST_NONE);	
		Initialized = true;

        TutorialSystem.Instance.StartTutorial(0);

        GameEventDispatcher.Instance.NewGameStarted();
	}

    public void RestoreLevel()
    {
        ClearGameField();

        // Returns false when no session was in progress, in which case a fresh level is started
        // instead.
        if(RestoreGameFieldShape())
        {
            SetupFieldVisual();
            RestoreGameFieldCharacters();

            m_CurrentState = LogicState.ST_WAIT_PLAYER_ACTION;
            // ST_RESTORING_GAME as previous state keeps the saved turn from being counted again.
            OnStateActivate(m_CurrentState, LogicState.ST_RESTORING_GAME);
            Initialized = true;
        }
        else
        {
            StartLevel();
        }
    }

	public void Update()
	{
		UpdateStates();
	}

	/// <summary>
	/// Destroys the connected same-group group at the cell, but only when it has at least two cells
	/// and a non-negative group.
	/// </summary>
	private void DestroyGroupAt(GameFieldCell cell)
	{
		if(cell == null || cell.m_Token == null)
			return;

		MatchInfo matchinfo = new MatchInfo();
		matchinfo.m_Group = cell.m_TokenGroup;
		// The flood fill writes found cells into this fixed 64-slot buffer.
		matchinfo.m_Cells = new GameFieldCell[64];
		GetMatchInfo(cell.m_IJ.x, cell.m_IJ.y, ref matchinfo);

		if(matchinfo.m_MatchCellsNum < 2 || matchinfo.m_Group < 0)
			return;

		for(int i = 0; i < matchinfo.m_MatchCellsNum; ++i)
			DestroyTokenAt(matchinfo.m_Cells[i].m_IJ.x, matchinfo.m_Cells[i].m_IJ.y);
	}

	private void GetMatchInfo(Vec2Int ij, ref MatchInfo matchinfo)
	{
		GetMatchInfo(ij.x, ij.y, ref matchinfo);
	}

	/// <summary>
	/// Flags are cleared first so each query starts fresh; otherwise cells visited by an earlier
	/// query would be skipped.
	/// </summary>
	private void GetMatchInfo(int i, int j, ref MatchInfo matchinfo)
	{
		ClearFieldTraverseFlag();
		GetMatchInfoRecursive(i, j, ref matchinfo);
	}

	/// <summary>
	/// Depth-first flood fill over the four neighbours, stopping at off-field cells, other groups,
	/// visited cells and cells not idle, so moving or already matching tokens never join a group.
	/// Example: idle group-2 tokens at (0,0), (0,1), (1,1) started from (0,0) give m_MatchCellsNum
	/// 3.
	/// </summary>
	private void GetMatchInfoRecursive(int i, int j, ref MatchInfo matchinfo)
	{
		GameFieldCell cell = m_Match3.GameField.GetCellAt(i, j);
		if(cell == null || cell.m_TokenGroup != matchinfo.m_Group || cell.m_TraverseFlag || cell.m_TokenState != GameFieldCell.State.ST_IDLE)
			return;

		matchinfo.m_Cells.SetValue(cell, matchinfo.m_MatchCellsNum);
		++matchinfo.m_MatchCellsNum;
		cell.m_TraverseFlag = true;

		GetMatchInfoRecursive(i, j - 1, ref matchinfo);
		GetMatchInfoRecursive(i, j + 1, ref matchinfo);
		GetMatchInfoRecursive(i - 1, j, ref matchinfo);
		GetMatchInfoRecursive(i + 1, j, ref matchinfo);
	}

	/// <summary>
	/// Expects every in-range coordinate to have a cell, since the result is used without a null
	/// check.
	/// </summary>
	private void ClearFieldTraverseFlag()
	{
		GameField gamefield = m_Match3.GameField;
		for(int j = 0; j < GameField.Height; ++j)
		{
			for(int i = 0; i < GameField.Width; ++i)
			{
				GameFieldCell cell = gamefield.GetCellAt(i, j);
				cell.m_TraverseFlag = false;
			}
		}
	}

    private void DestroyTokenAt(Vec2Int ij)
	{
        DestroyTokenAt(ij.x, ij.y);
	}

    /// <summary>
    /// The dispatcher is told before the token is returned to the pool and the cell is reset, so it
    /// still sees the cell's group.
    /// </summary>
    private void DestroyTokenAt(int i, int j, bool notifyDispatcher = true)
    {
        GameFieldCell cell = m_Match3.GameField.GetCellAt(i, j);
        if(cell == null)
            return;

        if(notifyDispatcher)
            GameEventDispatcher.Instance.TokenDestroyed(cell.m_TokenGroup, cell.m_IJ);

        m_Match3.GameFieldPool.ReleaseTokenGameObject(cell.m_Token);
        cell.Reset();
    }

    /// <summary>
    /// Stores the target and enters REMOVING_STAGE0 (1 s), then STAGE1 (1 s) destroys the token on
    /// entry without notifying the dispatcher.
    /// </summary>
    public void DestroyTokenAsync(int i, int j)
    {
        if(m_CurrentState != LogicState.ST_WAIT_PLAYER_ACTION)
            return;

        m_DestroyTokenAsyncCoord = new Vec2Int(i, j);

        m_CurrentState = LogicState.ST_OBJECTS_REMOVING_STAGE0;
        OnStateActivate(LogicState.ST_OBJECTS_REMOVING_STAGE0, LogicState.ST_WAIT_PLAYER_ACTION);
    }

	/// <summary>
	/// Slides the contiguous run of tokens starting at ij along direction into the empty cells past
	/// its end, costing one energy. Example: direction (1,0), tokens at x=0,1, empty x=2,3,
	/// off-field x=4: lastPos is (1,0), shift becomes (2,0), and ij ends at (4,0).
	/// </summary>
	public void ShiftObjectsToTheEnd(Vec2Int ij, Vec2Int direction)
	{		
		if(CurrentState != LogicState.ST_WAIT_PLAYER_ACTION)
			return;

		PlayerStats playerstats = PlayerStats.Instance;
		GameField gamefield = m_Match3.GameField;
		
		//  find first token
		GameFieldCell firstCell = gamefield.GetCellAt(ij);
		Vec2Int firstPos = ij, lastPos = firstPos;
		Vec2Int shift = new Vec2Int(0,0);

		// Nothing happens when the start cell has no token or is a hole.
		if(firstCell == null || firstCell.m_Token == null || firstCell.m_Hole)
			return;
		
		// Walks to the last token of the run; ij ends on the first cell after it.
		while(true)
		{
			ij += direction;
			GameFieldCell cell = gamefield.GetCellAt(ij);
			if(cell == null || cell.m_Token == null || cell.m_Hole)
				break;
			
			lastPos = ij;
		}

		//  find last empty slot
		while(true)
		{
			GameFieldCell cell = gamefield.GetCellAt(ij);			
			if(cell == null || cell.m_Token != null || cell.m_Hole)
				break;
			
			shift += direction;
			ij += direction;
		}
		
		//  shift tokens
		if(shift.sqrMagnitude() > 0)
		{
			if(playerstats.Energy < 1)
			{
				GameEventDispatcher.Instance.OutOfEnergy();
				return;
			}

			playerstats.Energy -= 1;

            Vec2Int localPos = lastPos;

            // Moves from the far end back to firstPos so every destination cell is already empty
            // when a token lands there.
            while(true)
            {
                GameFieldCell localcell     = gamefield.GetCellAt(localPos);
                GameFieldCell nextLocalCell = gamefield.GetCellAt(localPos + shift);

                Vector3 cellLocalPos        = gamefield.GetCellLocalPosition(localPos + shift);
                float  moveAnimTime       = 0.5f;

                m_Match3.StartCoroutine(Auto.MoveTo(localcell.m_Token.transform, cellLocalPos, moveAnimTime, Ease.BackOut));

                nextLocalCell.SwapTokens(localcell);
                // Marking the turn lets the first, turn-filtered matching pass anchor groups on
                // moved tokens.
                nextLocalCell.m_LastActivityTurnId = TurnId;
				// ST_MOVING keeps these tokens out of flood fills until ST_OBJECTS_GENERATION
				// clears the state.
				nextLocalCell.m_TokenState = GameFieldCell.State.ST_MOVING;
				localcell.Reset();
				
				if(localPos == firstPos)
					break;
				
				localPos -= direction;
			}

			// Leaves waiting for relocation, starting the timed chain of generation, matching and
			// upgrading.
			DeactivateCurrentState();
			GameEventDispatcher.Instance.TokensMoved(ij, direction);
		}		
	}

	private void UpdateStates()
	{
		float dt = Time.deltaTime;		
		int st = (int)CurrentState;
		
		// Example: ST_OBJECTS_MATCHING with lifetime 0.5 ends on the first frame its elapsed time
		// exceeds 0.5.
		m_States[st].m_ElapsedTime += dt;
		
		if(m_States[st].m_LifeTime >= 0.0f && m_States[st].m_ElapsedTime > m_States[st].m_LifeTime)
			DeactivateCurrentState();
	}

	/// <summary>
	/// The successor is computed from the old state before switching; entry work may call this
	/// again, so several states can pass in one call.
	/// </summary>
	public void DeactivateCurrentState()
	{
		LogicState prevState = CurrentState;
		LogicState newState = OnStateDeactivate(CurrentState);
		m_CurrentState = newState;
		OnStateActivate(m_CurrentState, prevState);
	}

	private void OnStateActivate(LogicState state, LogicState prevState)
	{
		int st = (int)state;
		// Resetting here gives a state re-entered in a loop its full lifetime again.
		m_States[st].m_ElapsedTime = 0;

		if(state == LogicState.ST_WAIT_PLAYER_ACTION)
		{
            // Saved before any early return so every arrival at waiting, including after a single
            // removal, is persisted.
            SaveGameFieldState();

            // After a single-token removal no turn is counted, no game over is checked and no
            // combo is reported.
            if(prevState == LogicState.ST_OBJECTS_REMOVING_STAGE1)
                return;

            if(prevState != LogicState.ST_RESTORING_GAME)
            {
                ++m_TurnId;
                GameEventDispatcher.Instance.NewTurnStarted();
            }
			
            if(TurnId > 2)
                m_Match3.PlayerStats.GamePlayPrimaryTutorialFinished = true;

            // Called on each counted turn before checking for a full field.
            m_Match3.GameFieldSpawner.PrepareForSpawning();
			
			// A field with no free non-hole cell ends the game.
			if(GetEmptyCellsCount() == 0)
				GameOver();

			if(m_TokensSpawnedAfterMatchCount > 0)
				GameEventDispatcher.Instance.ComboHappened(m_TokensSpawnedAfterMatchCount);

			m_TokensSpawnedAfterMatchCount = 0;
		}
		else if(state == LogicState.ST_OBJECTS_GENERATION)
		{
			// Tokens that moved this turn become idle first so the matching after spawning can
			// include them.
			ClearTokensMovingState();
			m_Match3.GameFieldSpawner.SpawnTokens();
		}
		else if(state == LogicState.ST_OBJECTS_MATCHING)
		{
			bool matchexists			= MatchTokens();
			m_NeedStObjectsUpgradeAnim	= matchexists;

			// With no match the state is skipped at once, and UPGRADING then skips itself too, so
			// a match-free turn reaches waiting within this call.
			if(!m_NeedStObjectsUpgradeAnim)
				DeactivateCurrentState();
		}
		else if(state == LogicState.ST_OBJECTS_UPGRADING)
		{
			if(m_NeedStObjectsUpgradeAnim)
				UpgradeMatchingTokens();
			else
				DeactivateCurrentState();
		}
		else if(state == LogicState.ST_OBJECTS_EXTRA_MATCHING)
		{
			bool matchexists					= MatchTokens();
			m_NeedStObjectsExtraUpgradeAnim	= matchexists;

			if(!m_NeedStObjectsExtraUpgradeAnim)
				DeactivateCurrentState();
		}
		else if(state == LogicState.ST_OBJECTS_EXTRA_UPGRADING)
		{
			if(m_NeedStObjectsExtraUpgradeAnim)
				UpgradeMatchingTokens();
			else
				DeactivateCurrentState();
		}
        else if(state == LogicState.ST_OBJECTS_REMOVING_STAGE1)
        {
            // The stored coordinate is used here, one stage after the request, so the first
            // stage's lifetime runs before removal.
            DestroyTokenAt(m_DestroyTokenAsyncCoord.x, m_DestroyTokenAsyncCoord.y, false);
        }
	}

	private LogicState OnStateDeactivate(LogicState state)
	{
		LogicState newState = LogicState.ST_NONE;
		switch(state)
		{
			case LogicState.ST_WAIT_PLAYER_ACTION:			newState = LogicState.ST_OBJECTS_RELOCATION;			break;
			case LogicState.ST_OBJECTS_RELOCATION:			newState = LogicState.ST_OBJECTS_GENERATION;			break;
			case LogicState.ST_OBJECTS_GENERATION:			newState = LogicState.ST_OBJECTS_MATCHING;				break;
			case LogicState.ST_OBJECTS_MATCHING:			newState = LogicState.ST_OBJECTS_UPGRADING;				break;
			// An upgraded token can complete a new group, so matching repeats until none is left
			// before the extra pass.
			case LogicState.ST_OBJECTS_UPGRADING:			newState = (IsTokensMatchExists()) ?
																						LogicState.ST_OBJECTS_MATCHING : 
																						LogicState.ST_OBJECTS_EXTRA_MATCHING;	break;

            case LogicState.ST_OBJECTS_EXTRA_MATCHING:      newState = LogicState.ST_OBJECTS_EXTRA_UPGRADING;       break;
			// The extra pass loops the same way and is the only timed path back to waiting.
			case LogicState.ST_OBJECTS_EXTRA_UPGRADING:		newState = (IsTokensMatchExists()) ?
																						LogicState.ST_OBJECTS_EXTRA_MATCHING : 
																						LogicState.ST_WAIT_PLAYER_ACTION;		break;
            case LogicState.ST_OBJECTS_REMOVING_STAGE0:     newState = LogicState.ST_OBJECTS_REMOVING_STAGE1;       break;
            // An emptied field goes to generation so tokens are spawned before the player acts
            // again.
            case LogicState.ST_OBJECTS_REMOVING_STAGE1:     newState = (GetTokensCount() >= 1) ? 
                LogicState.ST_WAIT_PLAYER_ACTION : LogicState.ST_OBJECTS_GENERATION;                                break;
			// ST_NONE has a negative lifetime, so an unknown state parks the machine there.
			default:										newState = LogicState.ST_NONE;							break;
		}
		
		return newState;
	}

	/// <summary>
	/// The turn-filtered pass runs first so groups touching a moved token are anchored on it; cells
	/// it marks are no longer idle, so the full pass cannot match them twice.
	/// </summary>
	private bool MatchTokens()
	{
		bool success = false;
		success |= MatchTokens(true);
		success |= MatchTokens(false);

		return success;
	}

	private bool MatchTokens(bool filterByTurnId)
	{
		GameField gamefield		= m_Match3.GameField;
		MatchInfo matchinfo		= new MatchInfo();
		matchinfo.m_Cells		= new GameFieldCell[64];
		bool success			= false;

		for(int j = 0; j < GameField.Height; ++j)
		{
			for(int i = 0; i < GameField.Width; ++i)
			{
				GameFieldCell cell = gamefield.GetCellAt(i, j);
				if(cell == null || cell.m_Token == null)
					continue;

				if(filterByTurnId && cell.m_LastActivityTurnId != TurnId)
					continue;

				matchinfo.m_Group = cell.m_TokenGroup;
				matchinfo.m_MatchCellsNum = 0;
				GetMatchInfo(cell.m_IJ, ref matchinfo);

				// Three or more cells and a non-negative group are required.
				if(matchinfo.m_MatchCellsNum <= 2 || matchinfo.m_Group <= -1)
					continue;

				success = true;

				Vector3 firstCellPos = gamefield.GetCellLocalPosition(cell.m_IJ);
                GameEventDispatcher.Instance.TokensGroupDestroyed(matchinfo.m_Group, cell.m_IJ, matchinfo.m_MatchCellsNum);

                for(int c = 0; c < matchinfo.m_MatchCellsNum; ++c)
				{
					GameFieldCell matchcell = matchinfo.m_Cells[c];					

					// The start cell stays as primary; the others animate toward its position over
					// 0.5 s.
					if(matchcell.m_IJ == cell.m_IJ)
						matchcell.m_TokenState = GameFieldCell.State.ST_MATCHING_PRIMARY;
					else
					{
						matchcell.m_TokenState = GameFieldCell.State.ST_MATCHING_SECONDARY;
                        m_Match3.StartCoroutine(Auto.MoveTo(matchcell.m_Token.transform, firstCellPos, 0.5f, Ease.CubeOut));
					}

                    m_Match3.GameFieldTokenAnimator.StopTokenIdleAnimation(matchcell.m_Token);
                    GameFieldTokenHelper.setupTokenChilds(matchcell.m_Token, GameFieldTokenHelper.VisualState.ST_FLAT); 
                }
			}
		}

		return success;
	}

	/// <summary>
	/// Uses the same test as MatchTokens but only reports, without changing cell states.
	/// </summary>
	private bool IsTokensMatchExists()
	{
		GameField gamefield		= m_Match3.GameField;
		MatchInfo matchinfo		= new MatchInfo();
		matchinfo.m_Cells		= new GameFieldCell[64];
		
		for(int j = 0; j < GameField.Height; ++j)
		{
			for(int i = 0; i < GameField.Width; ++i)
			{
				GameFieldCell cell = gamefield.GetCellAt(i, j);
				if(cell == null || cell.m_Token == null)
					continue;
				
				matchinfo.m_Group = cell.m_TokenGroup;
				matchinfo.m_MatchCellsNum = 0;
				GetMatchInfo(cell.m_IJ, ref matchinfo);

				if(matchinfo.m_MatchCellsNum > 2 && matchinfo.m_Group > -1)
					return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Removes every matching token and spawns a token of group + 1 at each primary cell. Example:
	/// three group-2 tokens leave one group-3 token where the primary was.
	/// </summary>
	private void UpgradeMatchingTokens()
	{
		GameField gamefield = m_Match3.GameField;

		for(int j = 0; j < GameField.Height; ++j)
		{
			for(int i = 0; i < GameField.Width; ++i)
			{
				GameFieldCell cell = gamefield.GetCellAt(i, j);
				if(cell == null || cell.m_Token == null)
					continue;

				// State and group are read before DestroyTokenAt resets the cell.
				GameFieldCell.State state	= cell.m_TokenState;
				int						group	= cell.m_TokenGroup;

				if(state == GameFieldCell.State.ST_MATCHING_PRIMARY || state == GameFieldCell.State.ST_MATCHING_SECONDARY)
					DestroyTokenAt(cell.m_IJ);

				if(state == GameFieldCell.State.ST_MATCHING_PRIMARY)
				{					
					if(m_Match3.GameFieldSpawner.SpawnTokenAtCell(cell, group + 1))
                    {
                        // The new token starts at zero scale and grows to full size over 0.5 s.
                        cell.m_Token.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
                        m_Match3.StartCoroutine(Auto.ScaleTo(cell.m_Token.transform, new Vector3(1.0f, 1.0f, 1.0f), 0.5f, Ease.BackOut));
                        GameEventDispatcher.Instance.TokenSpawnedAfterMatch(cell.m_TokenGroup, cell.m_IJ);
                        m_TokensSpawnedAfterMatchCount++;
                    }
                    
				}
			}
		}
	}

	private void ClearGameField()
	{
		// Here i walks rows and j columns, so GetCellAt(j, i) keeps column-first order.
		for(int i = 0; i < GameField.Height; ++i)
		{
			for(int j = 0; j < GameField.Width; ++j)
			{
				GameFieldCell cell = m_Match3.GameField.GetCellAt(j, i);
				
				if(cell != null && cell.m_Token != null)
				{					
					m_Match3.GameFieldPool.ReleaseTokenGameObject(cell.m_Token);
					cell.Reset();
				}

                if(cell != null)
                    cell.m_Hole = (int)PlayerStats.Instance.BestBuildingAgeId < GameConfiguration.Instance.GetGameFieldCellUnlockAge(j, i);
			}
		}
	}

	/// <summary>
	/// Holes are not counted; a result of zero triggers game over.
	/// </summary>
	public int GetEmptyCellsCount()
	{
		int cellscount = 0;

		for(int i = 0; i < GameField.Height; ++i)
		{
			for(int j = 0; j < GameField.Width; ++j)
			{
				GameFieldCell cell = m_Match3.GameField.GetCellAt(j, i);				
				if(cell != null && cell.m_Token == null && !cell.m_Hole)
					++cellscount;
			}
		}

		return cellscount;
	}

    private int GetTokensCount()
    {
        int tokensCount = 0;

        for(int i = 0; i < GameField.Height; ++i)
        {
            for(int j = 0; j < GameField.Width; ++j)
            {
                GameFieldCell cell = m_Match3.GameField.GetCellAt(j, i);
                if(cell != null && cell.m_Token != null)
                    ++tokensCount;
            }
        }

        return tokensCount;
    }

	private void GameOver()
	{
        PlayerStats.Instance.GamePlayTutorialFinished	= true;
		// Best score and age only grow, taking the larger of stored and current values.
		PlayerStats.Instance.BestScores					= Mathf.Max(PlayerStats.Instance.BestScores, PlayerStats.Instance.Scores);
		PlayerStats.Instance.AgeId						= Mathf.Max(PlayerStats.Instance.AgeId, PlayerStats.Instance.LargeGroupId);
		PlayerStats.Instance.SerializeData();
        PlayerStats.Instance.SessionInProgress = false;
        Initialized = false;

        // A failed high-score report is ignored so the GameOver event still fires.
        try
        { 
            SocialUtils.Instance.ReportHighScores(PlayerStats.Instance.BestScores);
        }
        catch(Exception)
        {}

        GameEventDispatcher.Instance.GameOver();
	}

	private void SetupFieldVisual()
	{
		// Bounds start inverted so the first non-hole cell sets them.
		int left = GameField.Width - 1;
		int bot = GameField.Height - 1;
        int right = 0;
        int top = 0;
		
		for(int j = 0; j < GameField.Height; ++j)
		{
			for(int i = 0; i < GameField.Width; ++i)
			{
                GameFieldCell cell = m_Match3.GameField.GetCellAt(i, j);

                if(!cell.m_Hole)
                {
                    left    = Mathf.Min(left,  i);
                    bot     = Mathf.Min(bot,   j);
                    right   = Mathf.Max(right, i);
                    top     = Mathf.Max(top,   j);
                }

                GameObject tile = m_Match3.m_GameFieldGO.transform.FindChild(string.Format("Tile_{0}_{1}", i, j)).gameObject;
                if(tile != null)
                    tile.SetActive(!cell.m_Hole);
			}
		}

        float cellSize = m_Match3.GameField.m_CellSize;
        // Shifts the field so the non-hole bounding box is centred. Example: Width 5, open columns
        // 0..2 gives 0.5 × cellSize × (4 − 2 − 0) = one cell to the right; Y uses the opposite
        // sign.
        float gamefieldCenterOffsetX = 0.5f * cellSize * (GameField.Width - 1 - right - left);
        float gamefieldCenterOffsetY = -0.5f * cellSize * (GameField.Height - 1 - top - bot);

        Vector3 gamefieldOriginPos = m_Match3.m_GameFieldOriginPosition.position;
        Vector3 gamefieldAdjustedPos = new Vector3(gamefieldOriginPos.x + gamefieldCenterOffsetX,
                                                   gamefieldOriginPos.y + gamefieldCenterOffsetY, 0.0f);

		m_Match3.m_GameFieldGO.transform.position        = gamefieldAdjustedPos;
        m_Match3.m_GameFieldTokensGO.transform.position  = gamefieldAdjustedPos;
	}

    private void SaveGameFieldState()
    {
        for(int j = 0; j < GameField.Height; ++j)
        {
            for(int i = 0; i < GameField.Width; ++i)
            {
                GameFieldCell cell = m_Match3.GameField.GetCellAt(new Vec2Int(i, j));

                PlayerStats.GameFieldCellData cellData  = new PlayerStats.GameFieldCellData();
                cellData.m_Hole                         = cell.m_Hole;
                cellData.m_IJ                           = new Vec2Int(i, j);
                // Hole, coordinate and group are enough for RestoreLevel to rebuild the field.
                cellData.m_TokenGroup                   = (SInt)cell.m_TokenGroup;

                PlayerStats.Instance.SetGameFieldCellData(i, j, cellData);
            }
        }
    }

    /// <summary>
    /// Restores holes and coordinates only, so SetupFieldVisual can run before tokens are
    /// recreated.
    /// </summary>
    private bool RestoreGameFieldShape()
    {
        if(!PlayerStats.Instance.SessionInProgress)
            return false;

        for(int j = 0; j < GameField.Height; ++j)
        {
            for(int i = 0; i < GameField.Width; ++i)
            {
                GameFieldCell cell                  = m_Match3.GameField.GetCellAt(new Vec2Int(i, j)); 
                PlayerStats.GameFieldCellData data  = PlayerStats.Instance.GetGameFieldCellData(i, j);
                
                cell.m_Hole                         = data.m_Hole;
                cell.m_IJ                           = data.m_IJ;
            }
        }

        return true;
    }

    private bool RestoreGameFieldCharacters()
    {
        if(!PlayerStats.Instance.SessionInProgress)
            return false;

        for(int j = 0; j < GameField.Height; ++j)
        {
            for(int i = 0; i < GameField.Width; ++i)
            {
                GameFieldCell cell                  = m_Match3.GameField.GetCellAt(new Vec2Int(i, j)); 
                PlayerStats.GameFieldCellData data  = PlayerStats.Instance.GetGameFieldCellData(i, j);

                // The group is set before the spawner is asked to recreate the cell's token.
                cell.m_TokenGroup = (int)data.m_TokenGroup;
				m_Match3.GameFieldSpawner.RestoreTokenAtCell(cell);
            }
        }

        return true;
    }

    /// <summary>
    /// Turns ST_MOVING tokens back to ST_IDLE so the flood fill can include them again.
    /// </summary>
    private void ClearTokensMovingState()
    {
        for(int j = 0; j < GameField.Height; ++j)
        {
            for(int i = 0; i < GameField.Width; ++i)
            {
                GameFieldCell cell = m_Match3.GameField.GetCellAt(new Vec2Int(i, j));

                if(cell.m_TokenState == GameFieldCell.State.ST_MOVING)
                    cell.m_TokenState = GameFieldCell.State.ST_IDLE;
            }
        }
    }
};
