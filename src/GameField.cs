/*
 * Stores the 6 by 6 grid of GameFieldCell objects in a flat row-major array and converts between
 * cell coordinates and positions. Cell centres are set m_CellSize apart around Match3's
 * m_GameFieldGO, with i growing to the right and j growing downward. GetCellByWorldPosition
 * reverses that mapping for input handling.
 */
using UnityEngine;

public class GameField
{
	/// <summary>
	/// Static and shared by every field; the cell array is sized from these at construction, so
	/// changing them afterwards breaks the indexing.
	/// </summary>
	public static int Width = 6;
	public static int Height = 6;

	GameFieldCell[] m_Cells;
	Match3 m_Match3;

	public float m_CellSize = 2.38f;

	public GameField(Match3 match3)
	{
		m_Match3 = match3;
		// Row-major: cell (i, j) is stored at i + j * Width, so (2, 3) is index 20.
		m_Cells = new GameFieldCell[Width*Height];

		for (int j=0; j < Height; ++j)
		{
			for (int i=0; i < Width; ++i)
			{
                m_Cells[i + j * Width] = new GameFieldCell();
				m_Cells[i + j * Width].m_IJ = new Vec2Int(i, j);
			}
		}
	}

	public GameFieldCell GetCellAt(Vec2Int ij)
	{
		return GetCellAt (ij.x, ij.y);
	}

	/// <summary>
	/// Returns null outside the grid, and callers treat that as the signal that a position is off
	/// the field.
	/// </summary>
	public GameFieldCell GetCellAt(int i, int j)
	{
		if (IsCellCoordValid (i, j)) {
			return m_Cells [i + j * Width];
		}

		return null;
	}

	public void SetCellAt(int i, int j, GameFieldCell cell)
	{
		if(IsCellCoordValid(i,j)) {
			m_Cells[i + j*Width] = cell;
		}
	}

	bool IsCellCoordValid(int i, int j)
	{
		return i >= 0 && i < Width && j >= 0 && j < Height;
	}

	public Vector3 GetCellPosition(Vec2Int ij)
	{
		return GetCellPosition (ij.x, ij.y);
	}

	/// <summary>
	/// Centres the grid on the game field object. With a 2.38 cell size and width 6, half the span
	/// is 5.95, so column 0 sits 5.95 left of the centre and column 5 sits 5.95 right of it. Rows
	/// move down as j grows. A missing game field object or invalid coordinates give the origin.
	/// </summary>
	public Vector3 GetCellPosition(int i, int j)
	{
		if (m_Match3.m_GameFieldGO != null && IsCellCoordValid (i, j)) 
		{
			UnityEngine.Vector3 matchesGOPos = m_Match3.m_GameFieldGO.transform.position;
			UnityEngine.Vector2 fieldSize 	 = new UnityEngine.Vector2 (m_CellSize * (Width - 1), m_CellSize * (Height - 1));
			UnityEngine.Vector2 fieldSize2	 = fieldSize/2.0f;

			return new Vector3 (matchesGOPos.x - fieldSize2.x + m_CellSize*i, matchesGOPos.y + fieldSize2.y - m_CellSize*j, matchesGOPos.z);
		}

		return new Vector3(0, 0, 0);
	}

	public Vector3 GetCellLocalPosition(Vec2Int ij)
	{
		return GetCellLocalPosition (ij.x, ij.y);
	}

	public Vector3 GetCellLocalPosition(int i, int j)
	{
		if (m_Match3.m_GameFieldGO != null && IsCellCoordValid (i, j)) 
		{
			UnityEngine.Vector2 fieldSize 	 = new UnityEngine.Vector2 (m_CellSize * (Width - 1), m_CellSize * (Height - 1));
			UnityEngine.Vector2 fieldSize2	 = fieldSize/2.0f;
			
			return new Vector3 (m_CellSize*i - fieldSize2.x, fieldSize2.y - m_CellSize*j, 0);
		}
		
		return new Vector3(0, 0, 0);
	}

	/// <summary>
	/// Shifts by half a cell so that each cell owns the square around its centre, then rounds down.
	/// The extra -1 for negatives stops a value like -0.3 from truncating to 0 and landing in the
	/// first row or column.
	/// </summary>
	public GameFieldCell GetCellByWorldPosition(Vector3 position)
	{
		Vector3 matchesGOPos = GetCellPosition(0, 0); // i, j = 0
		float hSize = m_CellSize / 2.0f;
		float i = (position.x - (matchesGOPos.x - hSize)) / m_CellSize;
		float j = (matchesGOPos.y + hSize - position.y) / m_CellSize;
		int ii = (i < 0) ? (int)i - 1 : (int)i;
		int jj = (j < 0) ? (int)j - 1 : (int)j;
		GameFieldCell cell = GetCellAt (ii, jj);
		return cell;
	}
}
