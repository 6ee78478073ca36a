using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Puts tokens on the board: the first game's fixed board or a random start, a few new tokens each
/// turn, the next level after a merge and the saved tokens on restore.
/// </summary>
public class GameFieldSpawner
{
	const int TOKENS_PER_TURN		= 2;
	const int INITIAL_TOKENS_COUNT	= 8;

	/// <summary>
	/// The first game's board, line = j, column = i, -1 for no token; only level 0, so no age is
	/// reached before the first merge. Tutorial swipe 0 slides (3, 1) left onto (1, 1) beside
	/// (1, 2) and (1, 3); swipe 1 slides (3, 3) up onto (3, 0) between (2, 0) and (4, 0). Every
	/// token is on a cell open at age 0.
	/// </summary>
	static readonly int[,] TUTORIAL_BOARD =
	{
		{ -1, -1,  0, -1,  0, -1 },
		{ -1, -1, -1,  0, -1, -1 },
		{ -1,  0, -1, -1,  0, -1 },
		{ -1,  0, -1,  0, -1, -1 },
		{ -1, -1,  0, -1,  0, -1 },
		{ -1, -1, -1, -1, -1, -1 },
	};

	Match3		m_Match3;
	List<int>	m_NextGroups = new List<int>();

	public GameFieldSpawner(Match3 match3)
	{
		m_Match3 = match3;
	}

	public void SpawnInitialTokens()
	{
		if (!m_Match3.PlayerStats.GamePlayPrimaryTutorialFinished)
		{
			for (int j = 0; j < GameField.Height; ++j)
			{
				for (int i = 0; i < GameField.Width; ++i)
				{
					if (TUTORIAL_BOARD[j, i] >= 0)
						SpawnTokenAtCell(m_Match3.GameField.GetCellAt(i, j), TUTORIAL_BOARD[j, i]);
				}
			}
		}
		else
		{
			for (int n = 0; n < INITIAL_TOKENS_COUNT; ++n)
				SpawnTokenAtRandomCell(GetRandomGroup());
		}
	}

	/// <summary>
	/// Draws the levels of the tokens that the next turn adds.
	/// </summary>
	public void PrepareForSpawning()
	{
		m_NextGroups.Clear();
		for (int n = 0; n < TOKENS_PER_TURN; ++n)
			m_NextGroups.Add(GetRandomGroup());
	}

	public void SpawnTokens()
	{
		// The tutorial board gets no new tokens, so nothing can spoil tutorial swipe 1.
		if (!m_Match3.PlayerStats.GamePlayPrimaryTutorialFinished)
			return;

		foreach (int group in m_NextGroups)
			SpawnTokenAtRandomCell(group);
	}

	/// <summary>
	/// Returns false when the level has no token prototype, as after the last level. The cell is
	/// marked with the current turn, so a merge it starts lands on it.
	/// </summary>
	public bool SpawnTokenAtCell(GameFieldCell cell, int group)
	{
		GameObject token = m_Match3.GameFieldPool.AcquireTokenGameObject(group);
		if (token == null)
			return false;

		token.transform.localPosition	= m_Match3.GameField.GetCellLocalPosition(cell.m_IJ);
		cell.m_Token					= token;
		cell.m_TokenGroup				= group;
		cell.m_TokenState				= GameFieldCell.State.ST_IDLE;
		cell.m_LastActivityTurnId		= m_Match3.GameFieldLogic.TurnId;

		PlayerStats playerStats = m_Match3.PlayerStats;
		if (group > playerStats.LargeGroupId)
		{
			playerStats.LargeGroupId = group;

			// AgeId is raised before the event, because its listeners read the new age.
			if (group > playerStats.AgeId)
			{
				playerStats.AgeId = group;
				GameEventDispatcher.Instance.NewAgeAchieved();
			}
		}

		return true;
	}

	/// <summary>
	/// The cell holds its saved level, -1 for none.
	/// </summary>
	public void RestoreTokenAtCell(GameFieldCell cell)
	{
		if (cell.m_TokenGroup >= 0)
			SpawnTokenAtCell(cell, cell.m_TokenGroup);
	}

	int GetRandomGroup()
	{
		int ageId = m_Match3.PlayerStats.AgeId;
		int minGroup = GameConfiguration.Instance.GetSpawnMinTokenGroup(ageId);
		int maxGroup = GameConfiguration.Instance.GetSpawnMaxTokenGroup(ageId);
		return Random.Range(minGroup, maxGroup + 1);
	}

	void SpawnTokenAtRandomCell(int group)
	{
		List<GameFieldCell> emptyCells = new List<GameFieldCell>();
		for (int j = 0; j < GameField.Height; ++j)
		{
			for (int i = 0; i < GameField.Width; ++i)
			{
				GameFieldCell cell = m_Match3.GameField.GetCellAt(i, j);
				if (cell.m_Token == null && !cell.m_Hole)
					emptyCells.Add(cell);
			}
		}

		if (emptyCells.Count > 0)
			SpawnTokenAtCell(emptyCells[Random.Range(0, emptyCells.Count)], group);
	}
}
