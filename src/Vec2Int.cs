/// <summary>
/// Integer cell coordinates (i, j) on the board, saved with the player's data.
/// </summary>
[System.Serializable]
public struct Vec2Int
{
	public int x;
	public int y;

	public Vec2Int(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	public int sqrMagnitude()
	{
		return x * x + y * y;
	}

	public static Vec2Int operator +(Vec2Int a, Vec2Int b)
	{
		return new Vec2Int(a.x + b.x, a.y + b.y);
	}

	public static Vec2Int operator -(Vec2Int a, Vec2Int b)
	{
		return new Vec2Int(a.x - b.x, a.y - b.y);
	}

	/// <summary>
	/// Component by component, as GameFieldController masks a direction with it.
	/// </summary>
	public static Vec2Int operator *(Vec2Int a, Vec2Int b)
	{
		return new Vec2Int(a.x * b.x, a.y * b.y);
	}

	public static bool operator ==(Vec2Int a, Vec2Int b)
	{
		return a.x == b.x && a.y == b.y;
	}

	public static bool operator !=(Vec2Int a, Vec2Int b)
	{
		return !(a == b);
	}
}
