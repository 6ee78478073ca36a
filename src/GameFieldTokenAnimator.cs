using UnityEngine;

/// <summary>
/// Runs the idle animation (the token's Animator) of the tokens at rest on the board and stops it
/// on tokens that a merge takes.
/// </summary>
public class GameFieldTokenAnimator
{
	Match3 m_Match3;

	public GameFieldTokenAnimator(Match3 match3)
	{
		m_Match3 = match3;
	}

	public void Update()
	{
		// Pooled tokens come back stopped, so every idle token on the board is set running again.
		for (int j = 0; j < GameField.Height; ++j)
		{
			for (int i = 0; i < GameField.Width; ++i)
			{
				GameFieldCell cell = m_Match3.GameField.GetCellAt(i, j);
				if (cell.m_Token != null && cell.m_TokenState == GameFieldCell.State.ST_IDLE)
					SetAnimationSpeed(cell.m_Token, 1.0f);
			}
		}
	}

	public void StopTokenIdleAnimation(GameObject token)
	{
		SetAnimationSpeed(token, 0.0f);
	}

	static void SetAnimationSpeed(GameObject token, float speed)
	{
		Animator animator = token.GetComponent<Animator>();
		if (animator != null)
			animator.speed = speed;
	}
}
