/// <summary>
/// The board's sound part, built by Match3 with the other parts.
/// </summary>
public class SoundPlayer
{
	Match3 m_Match3;

	public SoundPlayer(Match3 match3)
	{
		m_Match3 = match3;
	}
}
