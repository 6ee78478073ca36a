/*
 * Reads mouse button 0 each frame and turns it into field actions. A press on the warehouse starts
 * a drag of the reserve object, and a press elsewhere followed by a long enough slide shifts
 * tokens from the pressed cell. Update has to run every frame, because presses and releases are
 * only seen in the frame where they happen. Input is ignored unless GameFieldLogic is waiting for
 * the player, and a modal window cancels a gesture unless a tutorial is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameFieldController
{
	Match3 m_Match3;
	
	Vector2	m_MousePressPosition;
	Vector2 m_MouseReleasePosition;
	
	public enum State{ST_NONE, ST_CLICK_ON_FIELD, ST_DRAG_N_DROP_RESERVE_OBJECT};
	State m_State = State.ST_NONE;
	
	Ray	m_Ray; 
	RaycastHit2D m_RaycastHit;
	
	/// <summary>
	/// Minimum slide length, in world units, before a release counts as a shift.
	/// </summary>
	float m_SlideThreshold = 0.64f;

	public GameFieldController(Match3 match3)
	{
		m_Match3 = match3;
	}

	public State CurrentState
	{
		get{ return m_State; }
	}

	public Vector2 MousePressPosition
	{
		get{ return m_MousePressPosition; }
	}

	public Vector2 MouseReleasePosition
	{
		get{ return m_MouseReleasePosition; }
	}
	
	public void Update()
	{
		int tutorialIdx = TutorialSystem.Instance.GetActiveTutorialIdx();
		bool tutorialActiveFlag = (tutorialIdx != -1);

		WindowActionData modalWindow = WindowManager.Instance.GetActiveModalWindow();
		// Dropping to ST_NONE means that a release after the window closes is ignored.
		if (modalWindow != null && !tutorialActiveFlag)
		{
			m_State = State.ST_NONE;
			return;
		}

		// Returning here keeps m_State, so a press whose release comes while the logic is busy is
		// handled at a later release.
		if (m_Match3.GameFieldLogic.CurrentState != GameFieldLogic.LogicState.ST_WAIT_PLAYER_ACTION)
			return;

		if( Input.GetMouseButtonDown(0))
		{
			m_MousePressPosition = Input.mousePosition;

			m_Ray = Camera.main.ScreenPointToRay(m_MousePressPosition);
			// The 2D raycast follows the camera ray; only a hit on the warehouse object starts a
			// drag, and never while a tutorial is active.
			m_RaycastHit = Physics2D.Raycast(m_Ray.origin, m_Ray.direction);
			
			if (m_Match3.GameFieldLogic.CurrentState == GameFieldLogic.LogicState.ST_WAIT_PLAYER_ACTION &&
			    m_RaycastHit.collider && m_RaycastHit.collider.gameObject == Glue.Instance.m_Warehouse && !tutorialActiveFlag)
			{
				m_State = State.ST_DRAG_N_DROP_RESERVE_OBJECT;
				m_Match3.GameFieldWarehouse.ReserveObjectDragNDropBegin(m_MousePressPosition);
			}
			else
			{
				m_State = State.ST_CLICK_ON_FIELD;
			}
		}
		
		if( Input.GetMouseButtonUp(0))
		{
			if (m_State == State.ST_CLICK_ON_FIELD ||
			    m_State == State.ST_DRAG_N_DROP_RESERVE_OBJECT)
			{
				m_MouseReleasePosition = Input.mousePosition;

				Vector3 worldPos1 = Camera.main.ScreenToWorldPoint(m_MousePressPosition);
				Vector3 worldPos2 = Camera.main.ScreenToWorldPoint(m_MouseReleasePosition);
				
				if (m_State == State.ST_CLICK_ON_FIELD)
				{
					Vector2 slideVec = worldPos2 - worldPos1;
					// The cell is taken from where the press started, not from where it ended.
					GameFieldCell cell = m_Match3.GameField.GetCellByWorldPosition(worldPos1);

                    if (slideVec.magnitude > m_SlideThreshold && cell != null)
					{
						Vector2 absSlideVec = new Vector3(Mathf.Abs(slideVec.x), Mathf.Abs(slideVec.y));
						// Screen y grows upward while j grows downward, so the y sign is inverted.
						// Example: a slide of (1.0, -0.3) gives sideSign (1, 1) and prevDir (1,
						// 0); when both lengths are equal, the x axis wins.
						Vec2Int sideSign = new Vec2Int((slideVec.x >= 0) ? 1 : -1, (slideVec.y >= 0) ? -1 : 1);
						
						Vec2Int prevDir = new Vec2Int((absSlideVec.x >= absSlideVec.y) ? 1 : 0, (absSlideVec.y > absSlideVec.x) ? 1 : 0);
						Vec2Int direction = sideSign * prevDir;

						if (!tutorialActiveFlag || IsActionAllowedByTutorial(cell.m_IJ, direction))
						{
							// Every accepted slide finishes tutorials 0 and 1, whether or not a
							// tutorial is running.
							TutorialSystem.Instance.FinishTutorial(0);
							TutorialSystem.Instance.FinishTutorial(1);
							
							m_Match3.GameFieldLogic.ShiftObjectsToTheEnd(cell.m_IJ, direction);
						}
					}
				}
				else if (m_State == State.ST_DRAG_N_DROP_RESERVE_OBJECT)
				{
					m_Match3.GameFieldWarehouse.ReserveObjectDragNDropEnd(worldPos2);
				}

				m_State = State.ST_NONE;
			}
		}
	}

	/// <summary>
	/// Each tutorial permits exactly one move: tutorial 0 accepts cell (3, 1) with direction (-1,
	/// 0), tutorial 1 accepts (3, 3) with (0, -1), and every other move is refused.
	/// </summary>
	private bool IsActionAllowedByTutorial(Vec2Int pos, Vec2Int shiftDirection)
	{
		int tutorialIdx = TutorialSystem.Instance.GetActiveTutorialIdx();

		if (tutorialIdx == 0 && pos == new Vec2Int(3, 1) && shiftDirection == new Vec2Int(-1, 0))
		{
			return true;
		}
		if (tutorialIdx == 1 && pos == new Vec2Int(3, 3) && shiftDirection == new Vec2Int(0, -1))
		{
			return true;
		}

		return false;
	}
}
