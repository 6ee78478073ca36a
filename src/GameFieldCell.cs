/*
 * Holds the state of one grid square: its token object, its background, the token group, the
 * animation state and per-turn bookkeeping, with helpers that clear the cell and swap token data
 * with another cell.
 */
using UnityEngine;

public class GameFieldCell
{
    public GameObject m_Token = null;
    public GameObject m_TokenBkg = null;
    /// <summary>
    /// -1 is the value Reset sets together with a null token.
    /// </summary>
    public int m_TokenGroup = -1;

	public enum State {ST_IDLE, ST_MOVING, ST_MATCHING_PRIMARY, ST_MATCHING_SECONDARY};
	public State m_TokenState = State.ST_IDLE;
	public bool m_TraverseFlag = false;
	public Vec2Int m_IJ;
	public int m_LastActivityTurnId = 0;
	public bool m_Hole = false;

	public GameFieldCell()
	{
	}

	/// <summary>
	/// Leaves m_TokenBkg and m_IJ untouched.
	/// </summary>
	public void Reset()
	{
		m_Token = null;
		m_TokenGroup = -1;
		m_TokenState = State.ST_IDLE;
		m_TraverseFlag = false;
		m_LastActivityTurnId = 0;
		m_Hole = false;
	}

	/// <summary>
	/// Exchanges only the token, group, state and last activity turn; the background, traverse
	/// flag, hole flag and coordinates stay with each cell.
	/// </summary>
	public void SwapTokens(GameFieldCell cell)
	{
		GameObject tmpToken = m_Token;
		int tmpGroup = m_TokenGroup;
		State tmpState = m_TokenState;
		int tmpLastActivityTurnId = m_LastActivityTurnId;
		
		m_Token = cell.m_Token;
		m_TokenGroup =cell.m_TokenGroup;
		m_TokenState = cell.m_TokenState;
		m_LastActivityTurnId = cell.m_LastActivityTurnId;
		
		cell.m_Token = tmpToken;
		cell.m_TokenGroup = tmpGroup;
		cell.m_TokenState = tmpState;
		cell.m_LastActivityTurnId = tmpLastActivityTurnId;
	}
}
