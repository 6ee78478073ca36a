/*
 * Runs the scrollable map screen. It builds one Building per entry of m_BuildingsGameObjects,
 * turns taps into selection or resource collection, drags the background horizontally with fling
 * inertia, and ticks all buildings on a fixed step. Start restores each building from PlayerStats,
 * then unlocks buildings and hides clouds according to the player's age. A nested Listener re-runs
 * those two steps when a new age is reached or a construction finishes. A building's index in
 * m_Buildings equals its ID, which GetCurrentBuilding relies on.
 */
using UnityEngine;
using System.Collections.Generic;
using SmartLocalization;

public class MapStateController : MonoBehaviour
{
	public List<GameObject> m_BuildingsGameObjects = new List<GameObject>();

	private static MapStateController m_Instance = null;
	public static MapStateController Instance { 
		get {
			if (m_Instance == null) {
				m_Instance = FindObjectOfType<MapStateController>();
			}
			return m_Instance;
		}
	}

	public GameObject m_CloudLayers;
	
	private Vector3 m_MouseLastPosition;
	private bool m_MouseDown = false;
	/// <summary>
	/// World position of the press. On release it separates a tap (under 0.5 units away) from a
	/// drag, and it sets the fling's total distance.
	/// </summary>
	private Vector3 m_MousePressPositionWS = Vector3.zero;
	/// <summary>
	/// Seconds the button was held while dragging; it is the divisor that turns drag distance into
	/// fling speed.
	/// </summary>
	private float m_MousePressDt = 0.0f;
	
	private float m_BuildingsUpdateAccumDt = 0.0f;
	
	/// <summary>
	/// Horizontal speed still to be applied to the map. UpdateCameraInertia bleeds it off, and
	/// UpdateMapBkgOffset sets it to pull the map back inside bounds.
	/// </summary>
	private float m_CameraInertia = 0.0f;
	private float m_CameraUpdateAccumDt = 0.0f;

	private List<Building> m_Buildings = new List<Building>();
	private int m_CurrentBuildingId = -1;
	
	private Listener m_Listener;

	void Start() {    
		m_Listener = new Listener(this);
		GameEventDispatcher.Instance.AttachListener(m_Listener);

		int bIdx = 0;
		GameConfiguration.Instance.GetAgesCount();
		// Any building past index 0 starts unlocked only when the previous building is producing
		// and its own index is within AgeId. This flag carries the previous building's state into
		// the next pass.
		bool selectBuildingAllowed = true;
		foreach (GameObject bgo in m_BuildingsGameObjects)
		{
			Building b = new Building();
			
			b.ID = bIdx;

			b.RootGO = bgo;

			Building.BuildingLevelInfo bli = new Building.BuildingLevelInfo();
			bli.Capacity = GameConfiguration.Instance.GetBuildingProductionLimit(bIdx);
			bli.ProductionRate = GameConfiguration.Instance.GetBuildingProductionRate(bIdx);
			bli.PriceCulture = GameConfiguration.Instance.GetBuildingPriceCulture(bIdx);
			bli.PriceScience = GameConfiguration.Instance.GetBuildingPriceScience(bIdx);
			bli.PriceMoney = GameConfiguration.Instance.GetBuildingPriceMoney(bIdx);
			bli.ConstructionTime = GameConfiguration.Instance.GetBuildingConstructionTime(bIdx);
			b.LevelInfo0 = bli;

			b.Level = (bIdx == 0) ? 0 : -1;
			b.MaxLevelsCount = 1;
			b.ResourceQuantity = 0;
			b.Production = GameConfiguration.Instance.GetBuildingProductionType(bIdx);

			if (bIdx == 0){
				b.CurrentState = Building.State.ST_PRODUCTION;
			}
			else {
				b.CurrentState = (selectBuildingAllowed && bIdx <= PlayerStats.Instance.AgeId) ? Building.State.ST_UNLOCKED : Building.State.ST_LOCKED;
			}

			// When saved data is valid, it replaces the default state, level, stock and boost; the
			// saved timer values are applied separately after Init.
			PlayerStats.BuildingData d = PlayerStats.Instance.GetBuildingData(bIdx);
			if (d.m_Valid)
			{
				b.CurrentState = d.m_CurrentState;
				b.Level = d.m_Level;
				b.ResourceQuantity = (int)d.m_ResourceQuantity;
				b.ProductionBoostActive = d.m_ProductionBoostActive;
			}

			m_Buildings.Add(b);

			b.Init();

			if (d.m_Valid)
			{
				b.SetOperationTimerElapsedTime(d.m_OperationTimerElapsedTime);
				b.SetProductionTimerElapsedTime(d.m_ProductionTimerElapsedTime);
				b.SetBoostTimerElapsedTime(d.m_BoostTimerElapsedTime);
			}

			b.LazyUpdate(0);

			selectBuildingAllowed = (b.CurrentState == Building.State.ST_PRODUCTION);

			bIdx++;
		}
		
		// Records the current unbiased time as the last building update, the same stamp
		// UpdateBuildings refreshes after each tick.
		PlayerStats.Instance.BuildingsLastUpdateTimeStamp = UnbiasedTime.Instance.Now();

		UpdateBuildingsLockState();

		UpdateCloudsVisual();
	}

	void OnDestroy() {
		GameEventDispatcher.Instance.DetachListener(m_Listener);
	}

	void Update() {		
		UpdateControls();
		UpdateCameraInertia();
		UpdateMapBkgOffset();
		UpdateBuildings();
	}

	public int GetCurrentBuildingId()
	{
		return m_CurrentBuildingId;
	}

	public Building GetCurrentBuilding()
	{
		if (m_CurrentBuildingId > -1 && m_CurrentBuildingId < m_Buildings.Count){
			return m_Buildings[m_CurrentBuildingId];
		}
		return null;
	}

	public int GetBuildingsCount()
	{
		return m_Buildings.Count;
	}
	
	public Building GetBuildingByIdx(int idx)
	{
		return (idx >= 0 && idx < m_Buildings.Count) ? m_Buildings[idx] : null;
	}

	public void DeselectCurrentBuilding()
	{
		if (m_CurrentBuildingId != -1){
			Building b = GetCurrentBuilding();
			b.StopSelectAnimation();
			
			m_CurrentBuildingId = -1;
			
			GameEventDispatcher.Instance.BuildingSelected(m_CurrentBuildingId);
		}
	}

	public void ForceAllBuildingsProduction()
	{
		for (int idx = 0; idx < m_Buildings.Count; idx++)
		{
			m_Buildings[idx].ForceProduction();
		}
	}

	public void SetupCameraOffsetInstantly(float offset)
	{
		Glue.Instance.m_MapBkgContainer.transform.localPosition = new Vector3(offset, 0, 0);
	}

	private void UpdateControls() {
		// Input is handled when no modal window is open, or when a tutorial is active even under a
		// modal. Otherwise, or when the map object is inactive, dragging and inertia stop at once.
		if (WindowManager.Instance.GetActiveModalWindow() == null || TutorialSystem.Instance.GetActiveTutorialIdx() != -1)
		{	
			if (Glue.Instance.m_MapStateObject.activeInHierarchy){
				if (Input.GetMouseButtonDown(0)){
					m_MouseLastPosition = Input.mousePosition;
					m_MousePressPositionWS = Camera.main.ScreenToWorldPoint(Input.mousePosition);
					m_MouseDown = true;
					
					m_MousePressDt = 0.0f;
				}

				// Both run before the button-up check below clears m_MouseDown, so on the release
				// frame they still see the press and can act on it.
				UpdateBuildingsControls();
				UpdateScrollControls();
				
				if (Input.GetMouseButtonUp(0)) {
					m_MouseDown = false;
				}
			}
			else{
				m_MouseDown = false;
				m_CameraInertia = 0.0f;
			}
		}
		else{
			m_MouseDown = false;
			m_CameraInertia = 0.0f;
		}
	}
		
	/// <summary>
	/// Clamps the background's x to hard limits, then, when not dragging, sets inertia that springs
	/// the map back toward the range [offset, offsetMapStart]; e.g. on a non-wide screen at x =
	/// -1.1, inertia becomes -(-1.1 - (-3.1)) = -2.0, which pushes the map left.
	/// </summary>
	private void UpdateMapBkgOffset()
	{
		GameConfiguration.ScreenType screenType = GameConfiguration.Instance.GetScreenType();
		float offsetMin = (screenType == GameConfiguration.ScreenType.ST_WIDE_SCREEN) ? -124.55f : -121.4f;
		float offsetMax = (screenType == GameConfiguration.ScreenType.ST_WIDE_SCREEN) ? 3.4f : 0.2f;
		float offset = (screenType == GameConfiguration.ScreenType.ST_WIDE_SCREEN) ? -122.77f : -119.57f;
		float offsetMapStart = (screenType == GameConfiguration.ScreenType.ST_WIDE_SCREEN) ? 1.78f : -3.1f;

		GameObject go = Glue.Instance.m_MapBkgContainer;
		Vector3 v = go.transform.localPosition;
		go.transform.localPosition = new Vector3(Mathf.Clamp(v.x, offsetMin, offsetMax), 0, 0);
		
		if (!m_MouseDown)
		{
			if (v.x > offsetMapStart){
				m_CameraInertia = -1.0f * (v.x - offsetMapStart);
			}
			if (v.x < offset){
				m_CameraInertia = (offset - v.x);
			}
		}
	}

	private int UpdateBuildingsControls()
	{
		// While a tutorial is active, input passes only during the collect-energy or
		// first-production tutorials, and only over the cell tower.
		if (TutorialSystem.Instance.GetActiveTutorialIdx() != -1 && !IsInputActionAllowedByTutorial())
		{
			return 0;
		}
	
		if (m_MouseDown && Input.GetMouseButtonUp(0))
		{
			Vector3 posWS = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			
			float distance = Vector2.Distance(posWS, m_MousePressPositionWS);
			if (distance < 0.5f){
	
				foreach (Building b in m_Buildings)
				{
					GameObject bgo = b.RootGO;
					
					if (bgo == null){
						continue;
					}
					
					if (b.CurrentState == Building.State.ST_LOCKED){
						continue;
					}
	
					Collider2D bColl = bgo.GetComponent<Collider2D>();
					if (bColl != null && bColl.OverlapPoint(new Vector2(posWS.x, posWS.y)))
					{
						DeselectCurrentBuilding();
						
						Debug.Log(string.Format("Building `{0}` pressed", bgo.name));
						
						if (b.IsResourceCollectingPossible()){
							// Tapping a building with resources collects them, and it stays
							// selected only when CollectResources returns non-zero. A building
							// with nothing to collect is selected directly.
							m_CurrentBuildingId = (b.CollectResources() == 0) ? -1 : b.ID;
						}
						else{
							m_CurrentBuildingId = b.ID;
						}
						
						if (m_CurrentBuildingId == b.ID){
							b.PlayOnSelectAnimation();
						}
						
						GameEventDispatcher.Instance.BuildingSelected(m_CurrentBuildingId);

						TutorialSystem.Instance.FinishTutorial((int)TutorialSystem.TutorialIds.TI_COLLECT_ENERGY);
						TutorialSystem.Instance.FinishTutorial((int)TutorialSystem.TutorialIds.TI_FIRST_PRODUCTION);
						if (b.CurrentState == Building.State.ST_UNLOCKED) {
							TutorialSystem.Instance.StartTutorial((int)TutorialSystem.TutorialIds.TI_UNLOCK);
						}

						return 1;
					}
				}

				DeselectCurrentBuilding();
			}
		}
		
		return 0;
	}
	
	private void UpdateScrollControls()
	{
		if (TutorialSystem.Instance.GetActiveTutorialIdx() != -1) { return; }
		
		if (m_MouseDown)
		{
			if (Input.GetMouseButton(0)) 
			{
				Vector3 posWSCurr = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				Vector3 posWSPrev = Camera.main.ScreenToWorldPoint(m_MouseLastPosition);
				Vector3 posDelta = posWSCurr - posWSPrev;
				Glue.Instance.m_MapBkgContainer.transform.Translate(new Vector3(posDelta.x, 0, 0));
				m_MouseLastPosition = Input.mousePosition;
				
				m_MousePressDt += Time.deltaTime;
			}
			
			if (Input.GetMouseButtonUp(0))
			{
				Vector3 posWSCurr = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				Vector3 posWSPrev = m_MousePressPositionWS;
				Vector3 posDelta = posWSCurr - posWSPrev;
				
				float maxInertia = 50.0f;
				float k_inertia = 0.15f;
				// Fling speed is 0.15 × total x drag ÷ hold time, clamped to ±50; e.g. a 6-unit
				// drag over 0.3 s gives 0.15 × 6 / 0.3 = 3. A hold time of zero gives no fling.
				m_CameraInertia = Mathf.Clamp( (m_MousePressDt > 0.0f) ? ( k_inertia * posDelta.x / m_MousePressDt ) : 0.0f, -1*maxInertia, maxInertia);
			}
		}
	}
	
	/// <summary>
	/// Accumulates frame time and ticks every building in fixed 0.25 s steps; e.g. a 0.6 s frame
	/// yields two ticks and carries 0.1 s over to the next frame.
	/// </summary>
	private void UpdateBuildings()
	{
		const float k_UpdateDt = 0.25f;
		
		m_BuildingsUpdateAccumDt += Time.deltaTime;
		while (m_BuildingsUpdateAccumDt >= k_UpdateDt)
		{
			m_BuildingsUpdateAccumDt -= k_UpdateDt;
			
			foreach (Building b in m_Buildings)
			{
				b.LazyUpdate(k_UpdateDt);
			}
			
			PlayerStats.Instance.BuildingsLastUpdateTimeStamp = UnbiasedTime.Instance.Now();
		}
	}
	
	/// <summary>
	/// At each fixed 1/60 s step it moves the map by 15% of the inertia and keeps 85%, so the
	/// inertia decays geometrically; e.g. 3.0 moves 0.45 and leaves 2.55.
	/// </summary>
	private void UpdateCameraInertia()
	{
		const float k_UpdateDt = 1.0f / 60.0f;
		const float k_InertiaFriction = 0.15f;
		
		m_CameraUpdateAccumDt += Time.deltaTime;
		while (m_CameraUpdateAccumDt >= k_UpdateDt)
		{
			m_CameraUpdateAccumDt -= k_UpdateDt;
			
			float inertiaDelta = m_CameraInertia * k_InertiaFriction;
			m_CameraInertia *= (1.0f - k_InertiaFriction);
			
			Glue.Instance.m_MapBkgContainer.transform.Translate(new Vector3(inertiaDelta, 0, 0));
		}
	}
	
	private void UpdateBuildingsLockState()
	{
		// Uses the same chain rule as Start: a locked building unlocks only if its ID is within
		// AgeId and the building before it is producing.
		bool selectBuildingAllowed = true;
		foreach (Building b in m_Buildings)
		{
			if (b.CurrentState == Building.State.ST_LOCKED && b.ID <= PlayerStats.Instance.AgeId && selectBuildingAllowed){
				b.Unlock();
			}
			selectBuildingAllowed = (b.CurrentState == Building.State.ST_PRODUCTION);
		}
	}
	
	private bool IsInputActionAllowedByTutorial()
	{
		int currentTutorialIdx = TutorialSystem.Instance.GetActiveTutorialIdx();
		if (currentTutorialIdx != (int)TutorialSystem.TutorialIds.TI_COLLECT_ENERGY &&
		    currentTutorialIdx != (int)TutorialSystem.TutorialIds.TI_FIRST_PRODUCTION)
		{
			return false;
		}
		
		// Only frames with a press or release over the cell tower's collider pass. Other frames
		// return false, which does no harm because selection acts only on release.
		if (Input.GetMouseButtonUp(0) ||
		    Input.GetMouseButtonDown(0))
		{
			Vector3 posWS = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			
			Building b = GetBuildingByIdx((int)GameConfiguration.BuildingIds.BI_CELL_TOWER);
			GameObject bgo = b.RootGO;
			
			if (bgo != null){
				Collider2D bColl = bgo.GetComponent<Collider2D>();
				if (bColl != null && bColl.OverlapPoint(new Vector2(posWS.x, posWS.y))){
					return true;
				}
			}
		}
		
		return false;
	}

	private void UpdateCloudsVisual()
	{
		if (m_CloudLayers == null) {
			return;
		}
		
		int ageId = PlayerStats.Instance.AgeId;
		for (int i = 0, iCount = m_CloudLayers.transform.childCount; i < iCount; i++) {
			GameObject go = m_CloudLayers.transform.GetChild(i).gameObject;
			int layerAgeId = 0;
			// Child names are parsed as age numbers, and a layer stays visible while its number
			// exceeds AgeId; e.g. layer "3" shows at age 2 and hides at age 3. A non-numeric name
			// leaves 0.
			int.TryParse(go.name, out layerAgeId);
			go.SetActive(layerAgeId > ageId);
		}
	}

	/// <summary>
	/// Passes game events to the parent controller; it is attached in Start and detached in
	/// OnDestroy.
	/// </summary>
	public class Listener : IGameEventListener
	{
		private MapStateController m_Parent;
		public Listener(MapStateController parent) {
			m_Parent = parent;
		}

		public override void NewAgeAchieved()
		{
			m_Parent.UpdateBuildingsLockState();
			m_Parent.UpdateCloudsVisual();
		}
		
		public override void BuildingConstructed(int id)
		{
			m_Parent.UpdateBuildingsLockState();
		}
	}
}
