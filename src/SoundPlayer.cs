/// <summary>
/// The board's sound part, built by Match3 with the other parts.
/// </summary>
public class SoundPlayer
{
	public SoundPlayer(Match3 match3)
	{
	}
}
