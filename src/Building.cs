using System;
using UnityEngine;

/// <summary>
/// One building of the map: its state, its stock and the timers that drive construction,
/// production and boost. MapStateController creates and ticks it; the building object (RootGO)
/// only shows it.
/// </summary>
public class Building
{
	public enum State
	{
		ST_LOCKED,
		ST_UNLOCKED,
		ST_CONSTRUCTING,
		ST_PRODUCTION,
		ST_UPGRADING
	}

	public enum ProductionType
	{
		PT_MONEY,
		PT_CULTURE,
		PT_SCIENCE
	}

	public struct BuildingLevelInfo
	{
		public int Capacity;
		/// <summary>Units per hour.</summary>
		public int ProductionRate;
		public int PriceMoney;
		public int PriceCulture;
		public int PriceScience;
		/// <summary>Seconds.</summary>
		public int ConstructionTime;
	}

	/// <summary>Remaining operation time bought by one crystal.</summary>
	const float k_SecondsPerCrystal = 10 * 60;
	/// <summary>Missing resource units covered by one crystal when constructing for crystals.</summary>
	const int k_ResourcesPerCrystal = 10;
	const int k_BoostRate = 2;
	const float k_BoostDuration = 60 * 60;

	static readonly Color k_LockedColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);

	public int ID { get; set; }
	public GameObject RootGO { get; set; }
	public BuildingLevelInfo LevelInfo0 { get; set; }
	/// <summary>-1 until constructed.</summary>
	public int Level { get; set; }
	public int MaxLevelsCount { get; set; }
	public int ResourceQuantity { get; set; }
	public ProductionType Production { get; set; }
	public State CurrentState { get; set; }
	public bool ProductionBoostActive { get; set; }

	private Timer m_OperationTimer = new Timer();
	private Timer m_ProductionTimer = new Timer();
	private Timer m_BoostTimer = new Timer();

	private SpriteRenderer m_SpriteRenderer;
	private PulseAnimator m_PulseAnimator;

	/// <summary>
	/// Starts the timers that the current state needs; the caller sets the fields (and restores
	/// the saved elapsed times) around it.
	/// </summary>
	public void Init()
	{
		if (RootGO != null) {
			m_SpriteRenderer = RootGO.GetComponent<SpriteRenderer>();
			m_PulseAnimator = RootGO.GetComponent<PulseAnimator>();
		}

		if (CurrentState == State.ST_CONSTRUCTING) {
			StartOperationTimer(GetCurrentLevelInfo().ConstructionTime);
		}
		else if (CurrentState == State.ST_UPGRADING) {
			StartOperationTimer(GetNextLevelInfo().ConstructionTime);
		}

		if (CurrentState == State.ST_PRODUCTION || CurrentState == State.ST_UPGRADING) {
			StartProduction(0);
		}

		if (ProductionBoostActive) {
			m_BoostTimer.Start(OnBoostFinished, true, k_BoostDuration, 0);
		}
	}

	/// <summary>
	/// Advances the timers by dt seconds and refreshes the building object.
	/// </summary>
	public void LazyUpdate(float dt)
	{
		m_OperationTimer.Update(dt);
		m_ProductionTimer.Update(dt);
		m_BoostTimer.Update(dt);

		UpdateVisual();
	}

	public void Unlock()
	{
		CurrentState = State.ST_UNLOCKED;
		UpdateVisual();

		GameEventDispatcher.Instance.BuildingStateChanged(ID);
	}

	// ------------------------------------------------------------------------
	// Construction and upgrade

	/// <summary>
	/// Pays the prices and starts construction; returns 1 when resources fall short.
	/// </summary>
	public int Construct()
	{
		if (!PayResources(LevelInfo0)) {
			return 1;
		}

		StartOperation(State.ST_CONSTRUCTING, LevelInfo0.ConstructionTime);
		return 0;
	}

	/// <summary>
	/// Spends what the player has of the prices, pays the rest in crystals and starts
	/// construction; returns 1 when crystals fall short.
	/// </summary>
	public int ConstructForCrystals()
	{
		PlayerStats ps = PlayerStats.Instance;
		int price = GetConstructionCrystalsPrice();
		if ((int)ps.Crystals < price) {
			return 1;
		}

		ps.Crystals -= price;
		ps.Money = Mathf.Max(0, ps.Money - LevelInfo0.PriceMoney);
		ps.Culture = Mathf.Max(0, ps.Culture - LevelInfo0.PriceCulture);
		ps.Science = Mathf.Max(0, ps.Science - LevelInfo0.PriceScience);

		StartOperation(State.ST_CONSTRUCTING, LevelInfo0.ConstructionTime);
		return 0;
	}

	/// <summary>
	/// One crystal per started k_ResourcesPerCrystal units that the player lacks of the prices.
	/// </summary>
	public int GetConstructionCrystalsPrice()
	{
		PlayerStats ps = PlayerStats.Instance;
		int missing = Mathf.Max(0, LevelInfo0.PriceMoney - ps.Money)
			+ Mathf.Max(0, LevelInfo0.PriceCulture - ps.Culture)
			+ Mathf.Max(0, LevelInfo0.PriceScience - ps.Science);

		return (missing + k_ResourcesPerCrystal - 1) / k_ResourcesPerCrystal;
	}

	public bool IsUpgradingPossible()
	{
		return CurrentState == State.ST_PRODUCTION && Level + 1 < MaxLevelsCount;
	}

	public void Upgrade()
	{
		if (!IsUpgradingPossible() || !PayResources(GetNextLevelInfo())) {
			return;
		}

		StartOperation(State.ST_UPGRADING, GetNextLevelInfo().ConstructionTime);
	}

	/// <summary>
	/// The configuration describes one level per building, so every level reads LevelInfo0.
	/// </summary>
	public BuildingLevelInfo GetCurrentLevelInfo()
	{
		return LevelInfo0;
	}

	public BuildingLevelInfo GetNextLevelInfo()
	{
		return LevelInfo0;
	}

	/// <summary>
	/// One crystal per started 10 minutes left, at least 1 while an operation runs; 0 otherwise.
	/// </summary>
	public int GetCurrentOperationCrystalsPrice()
	{
		if (!m_OperationTimer.IsRunning()) {
			return 0;
		}

		return Mathf.Max(1, CrystalsForTime(m_OperationTimer.GetRemainingTime()));
	}

	/// <summary>
	/// Pays the current operation's price and ends it at once; nothing happens when crystals fall
	/// short.
	/// </summary>
	public void CompleteCurrentOperation()
	{
		int price = GetCurrentOperationCrystalsPrice();
		if (!m_OperationTimer.IsRunning() || (int)PlayerStats.Instance.Crystals < price) {
			return;
		}

		PlayerStats.Instance.Crystals -= price;
		m_OperationTimer.Stop();
		OnOperationFinished();
	}

	public float GetOperationTimerRemainingTime()
	{
		return m_OperationTimer.GetRemainingTime();
	}

	public float GetOperationTimerElapsedTime()
	{
		return m_OperationTimer.GetElapsedTime();
	}

	public void SetOperationTimerElapsedTime(float elapsedTime)
	{
		m_OperationTimer.SetElapsedTime(elapsedTime);
	}

	// ------------------------------------------------------------------------
	// Production and collecting

	public bool IsResourceCollectingPossible()
	{
		return CurrentState == State.ST_PRODUCTION && ResourceQuantity > 0;
	}

	/// <summary>
	/// Moves the stock into PlayerStats up to the global limit of its type and returns what moved.
	/// </summary>
	public int CollectResources()
	{
		PlayerStats ps = PlayerStats.Instance;
		PlayerStats.ResourceType type = GetResourceType();
		int amount = ps.GetResourceAmount(type);
		int moved = Mathf.Min(ResourceQuantity, Mathf.Max(0, GetGlobalLimit() - amount));
		bool limitReached = moved < ResourceQuantity;

		ResourceQuantity -= moved;
		ps.SetResourceAmount(type, amount + moved);

		if (limitReached) {
			GameEventDispatcher.Instance.BuildingResourceGlobalLimitReached(ID);
		}
		if (moved > 0) {
			GameEventDispatcher.Instance.BuildingResourceCollected(ID);
		}

		return moved;
	}

	/// <summary>
	/// The building menu's collect button.
	/// </summary>
	public void ForceCollectResources()
	{
		CollectResources();
	}

	/// <summary>
	/// Gives a producing building with an empty stock one unit, so there is something to collect
	/// right away.
	/// </summary>
	public void ForceProduction()
	{
		if (CurrentState == State.ST_PRODUCTION) {
			ResourceQuantity = Mathf.Max(ResourceQuantity, 1);
		}
	}

	public float GetProductionTimerElapsedTime()
	{
		return m_ProductionTimer.GetElapsedTime();
	}

	public void SetProductionTimerElapsedTime(float elapsedTime)
	{
		m_ProductionTimer.SetElapsedTime(elapsedTime);
	}

	// ------------------------------------------------------------------------
	// Boost

	public bool IsBoostPossible()
	{
		return CurrentState == State.ST_PRODUCTION && !ProductionBoostActive;
	}

	public int GetBoostCrystalsPrice()
	{
		return CrystalsForTime(k_BoostDuration);
	}

	public int GetBoostRate()
	{
		return k_BoostRate;
	}

	/// <summary>
	/// Pays the boost and multiplies production by GetBoostRate for k_BoostDuration seconds.
	/// </summary>
	public void BoostProductionRate()
	{
		int price = GetBoostCrystalsPrice();
		if (!IsBoostPossible() || (int)PlayerStats.Instance.Crystals < price) {
			return;
		}

		PlayerStats.Instance.Crystals -= price;
		ProductionBoostActive = true;
		m_BoostTimer.Start(OnBoostFinished, true, k_BoostDuration, 0);
		StartProduction(m_ProductionTimer.GetElapsedTime());
	}

	public float GetBoostTimerRemainingTime()
	{
		return m_BoostTimer.GetRemainingTime();
	}

	public float GetBoostTimerElapsedTime()
	{
		return m_BoostTimer.GetElapsedTime();
	}

	public void SetBoostTimerElapsedTime(float elapsedTime)
	{
		m_BoostTimer.SetElapsedTime(elapsedTime);
	}

	// ------------------------------------------------------------------------
	// Building object

	public void PlayOnSelectAnimation()
	{
		if (m_PulseAnimator != null) {
			m_PulseAnimator.SetPlay(true);
		}
	}

	public void StopSelectAnimation()
	{
		if (m_PulseAnimator != null) {
			m_PulseAnimator.SetPlay(false);
		}
	}

	void UpdateVisual()
	{
		if (m_SpriteRenderer != null) {
			m_SpriteRenderer.color = (CurrentState == State.ST_LOCKED) ? k_LockedColor : Color.white;
		}
	}

	// ------------------------------------------------------------------------

	bool PayResources(BuildingLevelInfo info)
	{
		PlayerStats ps = PlayerStats.Instance;
		if (ps.Money < info.PriceMoney || ps.Culture < info.PriceCulture || ps.Science < info.PriceScience) {
			return false;
		}

		ps.Money -= info.PriceMoney;
		ps.Culture -= info.PriceCulture;
		ps.Science -= info.PriceScience;
		return true;
	}

	void StartOperation(State state, int time)
	{
		CurrentState = state;
		GameEventDispatcher.Instance.BuildingStateChanged(ID);

		StartOperationTimer(time);
	}

	/// <summary>
	/// A zero time finishes the operation at once.
	/// </summary>
	void StartOperationTimer(int time)
	{
		if (time > 0) {
			m_OperationTimer.Start(OnOperationFinished, true, time, 0);
		}
		else {
			OnOperationFinished();
		}
	}

	/// <summary>
	/// Construction ends at level 0, an upgrade at the next level; both go on producing.
	/// </summary>
	void OnOperationFinished()
	{
		bool constructed = (CurrentState == State.ST_CONSTRUCTING);

		Level++;
		CurrentState = State.ST_PRODUCTION;
		StartProduction(m_ProductionTimer.GetElapsedTime());

		GameEventDispatcher.Instance.BuildingStateChanged(ID);
		if (constructed) {
			GameEventDispatcher.Instance.BuildingConstructed(ID);
		}
	}

	/// <summary>
	/// Runs from the end of construction on: one unit each tick, at ProductionRate units per hour
	/// (times the boost rate while boosted).
	/// </summary>
	void StartProduction(float elapsedTime)
	{
		float rate = GetCurrentLevelInfo().ProductionRate * (ProductionBoostActive ? k_BoostRate : 1);
		m_ProductionTimer.Start(OnProductionTick, false, 3600.0f / rate, elapsedTime);
	}

	void OnProductionTick()
	{
		ResourceQuantity = Mathf.Min(ResourceQuantity + 1, GetCurrentLevelInfo().Capacity);
	}

	void OnBoostFinished()
	{
		ProductionBoostActive = false;
		StartProduction(m_ProductionTimer.GetElapsedTime());
	}

	int CrystalsForTime(float seconds)
	{
		return (int)Math.Ceiling(seconds / k_SecondsPerCrystal);
	}

	PlayerStats.ResourceType GetResourceType()
	{
		if (Production == ProductionType.PT_CULTURE) {
			return PlayerStats.ResourceType.RT_CULTURE;
		}
		else if (Production == ProductionType.PT_SCIENCE) {
			return PlayerStats.ResourceType.RT_SCIENCE;
		}
		return PlayerStats.ResourceType.RT_MONEY;
	}

	int GetGlobalLimit()
	{
		if (Production == ProductionType.PT_CULTURE) {
			return PlayerStats.Instance.CultureGlobalLimit;
		}
		else if (Production == ProductionType.PT_SCIENCE) {
			return PlayerStats.Instance.ScienceGlobalLimit;
		}
		return PlayerStats.Instance.MoneyGlobalLimit;
	}
}
