/*
 * Checks the board rules directly: how GameField maps cell indices to world positions, and how a
 * swipe slides a run of tokens. It also checks when linked tokens merge, what a move costs in
 * energy and turns, and how a removal passes through GameFieldLogic's states. Board strings list
 * the rows from top to bottom, joined by '/', with one character per cell and the character's
 * index as x. In them '#' is a cell out of play, '.' is an empty cell, and any other character is
 * a token level.
 */
using UnityEngine;
using Xunit;

/// <summary>The board's rules: coordinates, slides, merges and removal.</summary>
public class BoardRulesTests : GameTest
{
	/// <summary>
	/// Counts one level on the board by splitting on it: "#1.1" splits into three parts, so the
	/// count is 2.
	/// </summary>
	static int Count(char level)
	{
		return Board().Split(level).Length - 1;
	}

	[Fact]
	public void GameField_CellPositionsAndWorldLookup()
	{
		Match3 match3 = new GameObject("Match3").AddComponent<Match3>();
		match3.m_GameFieldGO = new GameObject("GameField");
		match3.m_GameFieldGO.transform.position = new Vector3(1, 2, 0);
		GameField field = new GameField(match3);

		// Cell centres start at the top left and lie 2.38 apart, which is (5.95 + 5.95) / 5. x
		// grows to the right and y grows downward, both offset by the field object's position.
		// Unity's Vector3 == compares within a tolerance, so the check passes despite float error.
		Assert.True(new Vector3(1 - 5.95f, 2 + 5.95f, 0) == field.GetCellPosition(0, 0));
		Assert.True(new Vector3(5.95f, -5.95f, 0) == field.GetCellLocalPosition(5, 5));

		for (int j = 0; j < GameField.Height; ++j)
		{
			for (int i = 0; i < GameField.Width; ++i)
			{
				Vector3 centre = field.GetCellPosition(i, j);
				// Points up to 1.1 from a centre are under half the 2.38 pitch, so they still
				// resolve to that cell.
				Assert.Same(field.GetCellAt(i, j), field.GetCellByWorldPosition(centre));
				Assert.Same(field.GetCellAt(i, j), field.GetCellByWorldPosition(centre + new Vector3(-1.1f, 1.1f, 0)));
				Assert.Same(field.GetCellAt(i, j), field.GetCellByWorldPosition(centre + new Vector3(1.1f, -1.1f, 0)));
			}
		}
		// 1.3 is more than half of 2.38, so a point that far past an outer edge belongs to no
		// cell, and the lookup gives null.
		Assert.Null(field.GetCellByWorldPosition(field.GetCellPosition(0, 0) + new Vector3(-1.3f, 0, 0)));
		Assert.Null(field.GetCellByWorldPosition(field.GetCellPosition(0, 0) + new Vector3(0, 1.3f, 0)));
		Assert.Null(field.GetCellByWorldPosition(field.GetCellPosition(5, 5) + new Vector3(1.3f, -1.3f, 0)));
	}

	[Fact]
	public void Merge_TwoLinkedTokensStay()
	{
		StartSaved(false);
		SetBoard("#1...#", "#....#", "#....#", "#....#", "#.1..#", "######");

		// The 1 stops at (2,0) beside the 1 at (1,0). Two linked tokens are not enough to merge,
		// so both stay and no culture is paid.
		Run("swipe 2 4 up");

		Assert.Equal('1', At(2, 0));
		Assert.Equal(2, Count('1'));
		Assert.Equal(0, (int)Stats.Culture);
	}

	[Fact]
	public void Merge_AGroupTheSlideMissedMergesOnItsFirstCell()
	{
		StartSaved(false);
		SetBoard("#....#", "#....#", "#.222#", "#....#", "#1...#", "######");

		// The slid 1 touches nothing, yet the untouched run of three 2s still merges, into a 3 on
		// its first cell (2,2), scoring 3 tokens × 30.
		Run("swipe 1 4 right");

		Assert.Equal('1', At(4, 4));
		Assert.Equal('3', At(2, 2));
		Assert.Equal(0, Count('2'));
		Assert.Equal(3 * 30, (int)Stats.Scores);
	}

	[Theory]
	[InlineData("swipe 1 2 left", "1,2=3", 0)]
	[InlineData("swipe 2 3 up", "1,1=1 2,1=2", 0)]
	[InlineData("swipe 1 1 right", "3,1=1 4,1=2", 1)]
	public void Slide_MovesTheWholeRunAndCostsOnlyWhenItMoves(string swipe, string cells, int cost)
	{
		StartSaved(false);
		SetBoard("#....#", "#12..#", "#3..4#", "#....#", "#....#", "######");
		int turn = Match3.Instance.GameFieldLogic.TurnId;

		// The 3 at (1,2) lies against the wall and (2,3) is empty, so the first two swipes change
		// nothing and cost nothing. The third swipe moves the whole run 12 to (3,1)-(4,1) for one
		// energy and one turn, and two tokens spawn.
		Run(swipe);

		// Each expectation reads "x,y=level", so characters 0, 2 and 4 hold x, y and the level.
		foreach (string cell in cells.Split(' '))
			Assert.Equal(cell[4], At(cell[0] - '0', cell[2] - '0'));
		Assert.Equal(150 - cost, (int)Stats.Energy);
		Assert.Equal(turn + cost, Match3.Instance.GameFieldLogic.TurnId);
		Assert.Equal(4 + 2 * cost, CountTokens());
	}

	[Fact]
	public void Removal_TakesOneTokenWithoutATurnAndRefillsAnEmptyBoard()
	{
		StartSaved(false);
		SetBoard("#1...#", "#....#", "#.2..#", "#....#", "#....#", "######");
		GameFieldLogic logic = Match3.Instance.GameFieldLogic;
		int turn = logic.TurnId;

		logic.DestroyTokenAsync(2, 2);
		Assert.Equal(GameFieldLogic.LogicState.ST_OBJECTS_REMOVING_STAGE0, logic.CurrentState);
		// While the first removal is in its removing stage, this second request leaves (1,0)
		// untouched. Half a second later the 2 is still on the board.
		logic.DestroyTokenAsync(1, 0);
		Session.Frames(0.5f);
		Assert.Equal('2', At(2, 2));
		Run("wait 2");

		Assert.Equal("#1...#/#....#/#....#/#....#/#....#/######", Board());
		Assert.Equal(turn, logic.TurnId);
		Assert.Equal(0, (int)Stats.Scores);
		Assert.Equal(GameFieldLogic.LogicState.ST_WAIT_PLAYER_ACTION, logic.CurrentState);

		// Removing the last token empties the board, and three seconds later the board holds two
		// tokens again.
		logic.DestroyTokenAsync(1, 0);
		Run("wait 3");
		Assert.Equal(2, CountTokens());
		Assert.Equal(GameFieldLogic.LogicState.ST_WAIT_PLAYER_ACTION, logic.CurrentState);
	}
}
