using UnityEngine;

/// <summary>
/// The reserve slot (Glue.m_Warehouse): holds one bought character, by its age index, or the UFO,
/// kept in PlayerStats.WarehouseObjectId. The player drags it onto the board: a character onto an
/// empty cell, the UFO onto a token to destroy it.
/// </summary>
public class GameFieldWarehouse
{
	public const int EMPTY_OBJECT	= -1;
	public const int UFO_OBJECT		= 999;

	Match3		m_Match3;
	GameObject	m_Token;					// the stored character, held under the slot and in no cell
	GameObject	m_DraggedObject;
	Vector3		m_DragStartLocalPosition;

	public GameFieldWarehouse(Match3 match3)
	{
		m_Match3 = match3;
	}

	public bool IsWarehouseEmpty()
	{
		return (int)PlayerStats.Instance.WarehouseObjectId == EMPTY_OBJECT;
	}

	public void StoreObject(int id)
	{
		PlayerStats.Instance.WarehouseObjectId = id;
		ShowStoredObject();
	}

	public void OnLevelStart()
	{
		HideStoredObject();
		PlayerStats.Instance.WarehouseObjectId = EMPTY_OBJECT;
	}

	public void OnLevelRestore()
	{
		HideStoredObject();
		ShowStoredObject();
	}

	public void Update()
	{
		if (m_DraggedObject != null)
			MoveDraggedObject(Input.mousePosition);
	}

	public void ReserveObjectDragNDropBegin(Vector2 screenPosition)
	{
		if (IsWarehouseEmpty())
			return;

		m_DraggedObject				= ((int)PlayerStats.Instance.WarehouseObjectId == UFO_OBJECT) ? GetUfoObject() : m_Token;
		m_DragStartLocalPosition	= m_DraggedObject.transform.localPosition;
		MoveDraggedObject(screenPosition);
	}

	public void ReserveObjectDragNDropEnd(Vector3 worldPosition)
	{
		if (m_DraggedObject == null)
			return;

		m_DraggedObject.transform.localPosition = m_DragStartLocalPosition;
		m_DraggedObject = null;

		int id = PlayerStats.Instance.WarehouseObjectId;
		GameFieldCell cell = m_Match3.GameField.GetCellByWorldPosition(worldPosition);
		if (cell == null)
			return;

		if (id == UFO_OBJECT && cell.m_Token != null)
		{
			HideStoredObject();
			PlayerStats.Instance.WarehouseObjectId = EMPTY_OBJECT;

			GameEventDispatcher.Instance.TokenDestroyerActivated(cell.m_IJ);
			m_Match3.GameFieldLogic.DestroyTokenAsync(cell.m_IJ.x, cell.m_IJ.y);
		}
		else if (id != UFO_OBJECT && cell.m_Token == null && !cell.m_Hole)
		{
			HideStoredObject();
			PlayerStats.Instance.WarehouseObjectId = EMPTY_OBJECT;

			// The new token is marked with this turn, so a merge lands on it; leaving the wait
			// state runs spawning and matching as after a slide.
			m_Match3.GameFieldSpawner.SpawnTokenAtCell(cell, id);
			m_Match3.GameFieldLogic.DeactivateCurrentState();
		}
	}

	void ShowStoredObject()
	{
		int id = PlayerStats.Instance.WarehouseObjectId;
		if (id == UFO_OBJECT)
		{
			GetUfoObject().SetActive(true);
		}
		else if (id != EMPTY_OBJECT)
		{
			m_Token = m_Match3.GameFieldPool.AcquireTokenGameObject(id);
			m_Token.transform.parent		= Glue.Instance.m_Warehouse.transform;
			m_Token.transform.localPosition	= Vector3.zero;
		}
	}

	void HideStoredObject()
	{
		m_Match3.GameFieldPool.ReleaseTokenGameObject(m_Token);
		m_Token = null;
		m_DraggedObject = null;
		GetUfoObject().SetActive(false);
	}

	GameObject GetUfoObject()
	{
		return Glue.Instance.m_Warehouse.transform.FindChild("Ufo").gameObject;
	}

	void MoveDraggedObject(Vector3 screenPosition)
	{
		Vector3 position	= Camera.main.ScreenToWorldPoint(screenPosition);
		position.z			= m_DraggedObject.transform.position.z;
		m_DraggedObject.transform.position = position;
	}
}
