/*
 * Keeps the Match3 passed to it; its Update body is empty.
 */
using UnityEngine;

public class GameFieldIntegrator
{
	Match3 m_Match3;

	public GameFieldIntegrator(Match3 match3)
	{
		m_Match3 = match3;
	}

	public void Update()
	{
	}
}
