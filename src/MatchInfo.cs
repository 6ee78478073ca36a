/// <summary>
/// One linked group of tokens of one level, as the flood fill of GameFieldLogic collects it.
/// </summary>
public struct MatchInfo
{
	public int				m_Group;
	public GameFieldCell[]	m_Cells;
	public int				m_MatchCellsNum;
}
