/*
 * Drives the map screen's interface: the resource counters, one context menu per selected
 * building, and the modal windows for building info, construction, upgrade, completion, boost,
 * options, quitting and the how-to-play manual. Update polls every frame, refreshing counters,
 * crystal prices and collect buttons, and handles the Escape key. Game events arrive through the
 * nested Listener, which forwards them to private handlers that rebuild or hide the building menu
 * and show limit popups. Almost every action works on MapStateController's current building,
 * fetched fresh on each call. Every window opens and closes through ShowModalWindow and
 * HideModalWindow, which pair SetActive with WindowManager notifications.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using SocialPlatforms;

using UnityEngine.Purchasing;

/// <summary>
/// One instance is expected per scene. Most inspector references are null-checked before use, but
/// the resource counters, limit popups, support label and test-suite button are used without
/// checks, so they must be assigned in the scene.
/// </summary>
public class MapUIController : MonoBehaviour
{
	/// <summary>
	/// Backing cache for Instance. It is filled lazily and never cleared here.
	/// </summary>
	private static MapUIController m_Instance;

	[Header("Common windows")]
	
	public GameObject m_OptionsWindow;
	/// <summary>
	/// This object and the music button must carry a ToggleButton component, because
	/// ShowOptionsWindow calls it without a check.
	/// </summary>
	public GameObject m_OptionsWindowSoundButton;
	public GameObject m_OptionsWindowMusicButton;
	public GameObject m_QuitWindow;
	public GameObject m_HowToPlayWindow;

	[Header("Menu buttons")]

	public GameObject m_PlayButton;

	[Header("Resources")]
	
	public InertIntLabel m_MoneyValue;
	public Text m_MoneyMaxValue;
    public InertProgressBar m_MoneyProgressBar;
    
	public InertIntLabel m_ScienceValue;
	public Text m_ScienceMaxValue;
    public InertProgressBar m_ScienceProgressBar;
    
	public InertIntLabel m_CultureValue;
	public Text m_CultureMaxValue;
    public InertProgressBar m_CultureProgressBar;
    
	/// <summary>
	/// Shows PlayerStats.Crystals after an int cast, since the label's target value is an int.
	/// </summary>
	public InertIntLabel m_CrystalsValue;		
	
	[Header ("Building menu")]

	public GameObject m_BuildingMenuTypeA;
	public GameObject m_BuildingMenuTypeB;
	public GameObject m_BuildingMenuTypeC;
	public GameObject m_BuildingMenuTypeD;

	public Text m_BuildingMenuTypeATitle;
	public Text m_BuildingMenuTypeBTitle;
	public Text m_BuildingMenuTypeCTitle;
	public Text m_BuildingMenuTypeDTitle;

	/// <summary>
	/// Shows the crystal price of the current operation. UpdateUICrystalsPrices rewrites it every
	/// frame, but only while menu D is active.
	/// </summary>
	public Text m_BuildingMenuTypeDCrystalsCountText;

	/// <summary>
	/// Of these three collect buttons, only the one matching the building's production type is
	/// shown. All three become interactable every frame while the building holds a positive
	/// quantity.
	/// </summary>
	public GameObject m_BuildingMenuTypeBCollectButtonMoney;
	public GameObject m_BuildingMenuTypeBCollectButtonCulture;
	public GameObject m_BuildingMenuTypeBCollectButtonScience;
	public Text m_BuildingMenuTypeBCrystalsCountText;
	/// <summary>
	/// Its interactable state, the crystal icon and the count text all follow
	/// Building.IsBoostPossible, refreshed every frame while menu B is active.
	/// </summary>
	public Button m_BuildingMenuTypeBBoostButton;
	public GameObject m_BuildingMenuTypeBCrystalsIcon;

	[Header ("Building Info Window")]

	public GameObject m_BuildingInfoWindow;
	public Text m_BuildingInfoWindowCapacityText;
	public Text m_BuildingInfoWindowProductionRateText;
	public Image m_BuildingInfoWindowCapacityProgressBar;
	public Image m_BuildingInfoWindowProductionRateProgressBar;

	public GameObject m_BuildingInfoWindowProductionIconCulture;
	public GameObject m_BuildingInfoWindowProductionIconMoney;
	public GameObject m_BuildingInfoWindowProductionIconScience;
	public GameObject m_BuildingInfoWindowIcons;

	public Text m_BuildingInfoWindowTitle;
	public Text m_BuildingInfoWindowDesc;
	public Text m_BuildingInfoWindowProduction;

	public GameObject m_BuildingInfoWindowProductionRateBoostGroup;
	public Text m_BuildingInfoWindowProductionRateBoost;
	public Text m_BuildingInfoWindowProductionRateBoostElapsedTime;

	[Header ("Building Construct Window")]

	public GameObject m_BuildingConstructWindow;
	public Text m_BuildingConstructWindowCapacityText;
	public Image m_BuildingConstructWindowCapacityProgressBar;
	public Text m_BuildingConstructWindowProductionRateText;
	public Image m_BuildingConstructWindowProductionProgressBar;
	public Text m_BuildingConstructWindowCultureText;
	public Text m_BuildingConstructWindowScienceText;
	public Text m_BuildingConstructWindowMoneyText;
	public Text m_BuildingConstructWindowBuildTimeText;
	public Button m_BuildingConstructWindowConfirmButton;

	public GameObject m_BuildingConstructWindowProductionIconCulture;
	public GameObject m_BuildingConstructWindowProductionIconMoney;
	public GameObject m_BuildingConstructWindowProductionIconScience;
	public GameObject m_BuildingConstructWindowIcons;

	public Text m_BuildingConstructWindowTitle;
	public Text m_BuildingConstructWindowDesc;
	public Text m_BuildingConstructWindowProduction;

	[Header ("Building Construct For Crystals Window")]

	public GameObject m_BuildingConstructForCrystalsWindow;
	public Text m_BuildingConstructForCrystalsWindowCrystalsCount;
	public GameObject m_BuildingConstructForCrystalsWindowIcons;

	[Header ("Building Complete Window")]

	public GameObject m_BuildingCompleteWindow;
	public Text m_BuildingCompleteWindowCrystalsCount;
	public GameObject m_BuildingCompleteWindowIcons;

	[Header ("Building Boost Window")]

	public GameObject m_BuildingBoostWindow;
	public Text m_BuildingBoostWindowCrystalsCount;
	public GameObject m_BuildingBoostWindowIcons;

	[Header ("Other Building windows")]

	public GameObject m_BuildingUpgradeWindow;

	[Header ("Stuff")]

	public Color m_NotEnoughResourceTextColor;

    // resource limits
    public GameObject m_MoneyLimitReachedPopup;
    /// <summary>
    /// BuildingResourceGlobalLimitReached first hides all three popups, then shows only the one for
    /// the reporting building's production type.
    /// </summary>
    public GameObject m_CultureLimitReachedPopup;
    public GameObject m_ScienceLimitReachedPopup;

	// Test Mediation Suite
	public GameObject m_HZShowMediationTestSuite; 

	// Support ID
	public Text m_SupportID;
	/// <summary>
	/// Searches the scene on first access and caches the result. If no instance exists it returns
	/// null, and the next access searches again.
	/// </summary>
	public static MapUIController Instance { get { if (m_Instance == null) { m_Instance = FindObjectOfType<MapUIController>(); } return m_Instance; } }

	/// <summary>
	/// Read and cleared in HideHowToPlayWindow. When it is true, closing the manual calls PlayGame
	/// once.
	/// </summary>
	private bool m_StartGameAfterReadingHowToPlayManual = false;

	private int m_CurrentMoneyValue = 0;
	private int m_CurrentEnergyValue = 0;
	private int m_CurrentScienceValue = 0;
	private int m_CurrentCultureValue = 0;

	/// <summary>
	/// The same object is attached in the constructor and detached in OnDestroy. Detaching a
	/// different instance would leave this one registered.
	/// </summary>
	private Listener m_Listener = null;

	/// <summary>
	/// Captured in Start from the money price label, so tinted prices can be restored. If that
	/// label is unassigned, the field stays default(Color), with all components zero.
	/// </summary>
	private Color m_InitialPriceTextColor;

	// ------------------------------------------------------------------------
	// MonoBehaviour Interface

	private MapUIController() 
	{		
		// подписываемся на игровые события		
		m_Listener = new Listener(this);
		// Subscription happens at construction, before Awake. It lasts until OnDestroy, so events
		// are still handled while the component is disabled.
		GameEventDispatcher.Instance.AttachListener(m_Listener);
	}

	private void Start()
	{
		if (m_BuildingConstructWindowMoneyText != null)
			m_InitialPriceTextColor = m_BuildingConstructWindowMoneyText.color;
	}

	private void Awake()
	{
		OnActive();
	}

	private void OnEnable()
	{		
		// Each StartTutorial result gates a one-time setup step. If the energy-collection tutorial
		// starts, the camera jumps to a fixed offset. If the first-production tutorial starts, all
		// buildings are forced into production before the same camera jump.
		OnActive();

		if (TutorialSystem.Instance.StartTutorial((int)TutorialSystem.TutorialIds.TI_COLLECT_ENERGY)) {
			MapStateController.Instance.SetupCameraOffsetInstantly(-2.09f);
		}

		if (TutorialSystem.Instance.StartTutorial((int)TutorialSystem.TutorialIds.TI_FIRST_PRODUCTION)) {
			MapStateController.Instance.ForceAllBuildingsProduction();
			MapStateController.Instance.SetupCameraOffsetInstantly(-2.09f);
		}
	}

	private void OnDisable()
	{
		// Deselects only when MapStateController still exists and something is selected. Hiding
		// the map therefore leaves no building selected for the next show.
		if (MapStateController.Instance != null) {
			if (MapStateController.Instance.GetCurrentBuilding() != null) {

				MapStateController.Instance.DeselectCurrentBuilding();
			}
		}
	}

	private void OnDestroy()
	{
		// Removes the exact listener attached in the constructor.
		GameEventDispatcher.Instance.DetachListener(m_Listener);
	}

	private void OnActive()
	{			
	}

	private void Update()
	{	
		// Info-window values are refreshed first, then collect buttons, counters and crystal
		// prices. Escape is handled last, so the quit window can only open once no modal window is
		// active.
		UpdateBuildingInfoWindowValues();
		UpdateBuildingMenuState();
		UpdateUIResourceValues();
		UpdateUICrystalsPrices();
		UpdateControls();
	}

	// ------------------------------------------------------------------------
	// Button Listeners

	public void PlayGame()
	{
		// Tutorial 9 is finished on every path, before the code decides whether to resume or start
		// a level.
		TutorialSystem.Instance.FinishTutorial(9);

        // If there is no PlayerStats instance, the code treats that as no session in progress and
        // starts a fresh level.
        bool sessionInProgress = (PlayerStats.Instance != null) ? PlayerStats.Instance.SessionInProgress : false;

        if (sessionInProgress)
        {
            AppStateController.Instance.ActivateGamePlayState();

            // Restores the level only when the match-3 field has not been initialized. A session
            // that is already running keeps its current board.
            if (!Match3.Instance.GameFieldLogic.Initialized)
            {
                Match3.Instance.RestoreLevel();
            }
        }
        else 
        {
            AppStateController.Instance.ActivateGamePlayState();
            Match3.Instance.StartLevel();
        }
	}

	public void ShowOptionsWindow()
	{		
		ShowModalWindow(m_OptionsWindow);		
		
		// sync toggle state with sound settings
		m_OptionsWindowSoundButton.GetComponent<ToggleButton>().SetToggled(PlayerStats.Instance.SoundEnabled);
		m_OptionsWindowMusicButton.GetComponent<ToggleButton>().SetToggled(PlayerStats.Instance.MusicEnabled);
	}

	// "Exit game" window

	public void ShowQuitWindow()
	{
		ShowModalWindow(m_QuitWindow);
	}

	public void ShowHowToPlayWindow()
	{
        // Before opening the manual, all pending support responses are drained. Each response is
        // split on commas into product ids. Every id equal to a product in
        // ConfigurationProperties.IAP_ALL adds that product's currency amount to the crystals. The
        // response is then acknowledged, and the loop ends when the response id comes back
        // negative.
        string supportID = NoodleNewsClient.GetSupportIdentifier();
        // A null identifier, an empty string or the literal text "null" all clear the label and
        // skip polling completely.
        if(supportID == null || supportID.Equals(string.Empty) || supportID.Equals("null"))
        {
            m_SupportID.text = "";
        }
        else
        {
            m_SupportID.text = supportID;
            int response = -1;
            do
            {
                response = NoodleNewsClient.GetSupportResponseId();
                if(response >= 0)
                {
                    string supportResponse = NoodleNewsClient.GetSupportResponseContent(response);
                    string[] products = supportResponse.Split(',');
                    foreach (string product in products)
                    {
                        // Empty entries, such as the one a trailing comma leaves in "a,b,", are
                        // skipped.
                        if (product.Length > 0)
                        {
                            IAPCurrencyProduct[] allIAP = ConfigurationProperties.IAP_ALL;
                            foreach (IAPCurrencyProduct iap in allIAP)
                            {
                                // Each list entry is matched on its own. For example, "p,p"
                                // credits p's amount twice, and an id that matches no product
                                // credits nothing.
                                if (product == iap.GetProductId())
                                {
                                    PlayerStats.Instance.Crystals += iap.GetCurrencyAmount();
                                }
                            }
                        }
                    }
                    NoodleNewsClient.AcknowledgeSupportResponse(response);
                }
            } while (response>=0);
        }
        

		// The window opens only after any crystals have been credited, so the counter can already
		// show the new balance. The mediation test-suite button is shown alongside it, and
		// HideHowToPlayWindow hides it again.
		ShowModalWindow(m_HowToPlayWindow);

		// scroll to the first page

		m_HowToPlayWindow.transform.FindChild("ScrollView").gameObject.GetComponent<ScrollRectSnap>().OpenAtPage(0);

		// Test Mediation Suite

		m_HZShowMediationTestSuite.SetActive(true);	
	}

	public void HideOptionsWindow()
	{
		// Sound and music changes made while the window was open are saved only here, through
		// SerializeData.
		HideModalWindow(m_OptionsWindow);

		// сохраняем настройки
		PlayerStats.Instance.SerializeData();
	}

	// "Quit game" window

	public void HideQuitWindow()
	{
		HideModalWindow(m_QuitWindow);
	}

	public void HideHowToPlayWindow()
	{
		// Test Mediation Suite

		m_HZShowMediationTestSuite.SetActive(false);	

		// Performs the same two steps as HideModalWindow: deactivate, then notify WindowManager.
		m_HowToPlayWindow.SetActive(false);

		WindowManager.Instance.OnModalWindowHide(m_HowToPlayWindow);

		if (m_StartGameAfterReadingHowToPlayManual) {
			// The flag is cleared before PlayGame runs, so a later close does not start play
			// again.
			m_StartGameAfterReadingHowToPlayManual = false;
			PlayGame();
		}
	}

	public void ToggleSound()
	{
		// Flips the stored setting. The toggle buttons were synced to these values when the
		// options window opened.
		PlayerStats.Instance.SoundEnabled = !PlayerStats.Instance.SoundEnabled;
	}

	public void ToggleMusic()
	{
		PlayerStats.Instance.MusicEnabled = !PlayerStats.Instance.MusicEnabled;
	}

	public void RateApp()
	{
        SocialUtils.Instance.RateApp();
	}

	public void ShowLeaderboard()
	{	
        SocialUtils.Instance.ShowLeaderboard();
	}

	public void ShareResults()
	{
        SocialUtils.Instance.ShareResult(1000);
	}

	public void ShowMoreGames()
	{
		NoodleNewsClient.ShowMoreGames();
	}

	public void ShowAchievements()
	{
        SocialUtils.Instance.ShowAchievementsUI();
	}

	// ------------------------------------------------------------------------
	// Game Events

	public void ShowBuildingMenu()
	{
		// Every menu is hidden first. A missing selection or a locked building therefore leaves no
		// menu visible.
		HideBuildingMenu();

		Building building = MapStateController.Instance.GetCurrentBuilding();
		if (building == null)
			return;
		
		// The localization key is built from the building ID. For example, ID 3 looks up
		// "BUILDING_TITLE_3".
		string title = SmartLocalization.LanguageManager.Instance.GetTextValue(string.Format("BUILDING_TITLE_{0}", building.ID));
		
		switch(building.CurrentState)
		{
			case Building.State.ST_LOCKED:
				break;

			case Building.State.ST_UNLOCKED:
				if (m_BuildingMenuTypeA != null)
					m_BuildingMenuTypeA.SetActive(true);
				
				if (m_BuildingMenuTypeATitle != null)
					m_BuildingMenuTypeATitle.text = title;
				break;

			case Building.State.ST_CONSTRUCTING:
				if (m_BuildingMenuTypeD != null)
					m_BuildingMenuTypeD.SetActive(true);

				if (m_BuildingMenuTypeDTitle != null)
					m_BuildingMenuTypeDTitle.text = title;

				// Menu D is active now, so this immediate refresh writes its crystal price without
				// waiting for the next Update.
				UpdateUICrystalsPrices();	
				break;

			case Building.State.ST_PRODUCTION:

				// A producing building with an upgrade available shows menu C instead of the
				// collect and boost menu B.
				if (building.IsUpgradingPossible()) {
					if (m_BuildingMenuTypeC != null)
						m_BuildingMenuTypeC.SetActive(true);
					
					if (m_BuildingMenuTypeCTitle != null)
						m_BuildingMenuTypeCTitle.text = title;
				}
				else {
					if (m_BuildingMenuTypeB != null)
						m_BuildingMenuTypeB.SetActive(true);
				
					if (m_BuildingMenuTypeBTitle != null)
						m_BuildingMenuTypeBTitle.text = title;

					// Shows the collect button that matches the production type. Its interactable
					// state is set later by UpdateBuildingMenuState.
					UpdateBuildingMenuTypeBCollectButton();
				}						
				break;
			
			// Upgrading reuses menu D. Its crystal count is filled on the next frame by
			// UpdateUICrystalsPrices.
			case Building.State.ST_UPGRADING:
				if (m_BuildingMenuTypeD != null)
					m_BuildingMenuTypeD.SetActive(true);
				
				if (m_BuildingMenuTypeDTitle != null)
					m_BuildingMenuTypeDTitle.text = title;
				break;
		}
	}

	public void HideBuildingMenu()
	{
		if (m_BuildingMenuTypeA != null)
			m_BuildingMenuTypeA.SetActive(false);
		if (m_BuildingMenuTypeB != null)
			m_BuildingMenuTypeB.SetActive(false);
		if (m_BuildingMenuTypeC != null)
			m_BuildingMenuTypeC.SetActive(false);
		if (m_BuildingMenuTypeD != null)
			m_BuildingMenuTypeD.SetActive(false);
    }

	public void BMConstruct()
	{
		// The unlock tutorial is finished before the construct window opens.
		TutorialSystem.Instance.FinishTutorial((int)TutorialSystem.TutorialIds.TI_UNLOCK);
				
		// Show "Construct this building" window		
		ShowBuildingConstructWindow();
	}

	public void BMShowInfo()
	{		
		ShowBuildingInfoWindow();
	}

	public void BMCollectResources()
	{
		Building building = MapStateController.Instance.GetCurrentBuilding();
		if (building == null)
			return;

		// Collection itself is left to the building. The collect buttons are only enabled while it
		// holds a positive quantity.
		building.ForceCollectResources();
	}

	public void BMUpgrade()
	{
		ShowBuildingUpgradeWindow();
	}

	public void BMComplete()
	{
		// While tutorial 8 is active, the price check and confirmation window are skipped, and the
		// operation completes at once.
		if (TutorialSystem.Instance.GetActiveTutorialIdx() != 8)
		{
			Building building = MapStateController.Instance.GetCurrentBuilding();
			// The price is compared with the crystal count cast to int. For example, a price of 5
			// against 3 crystals opens the not-enough-crystals window. A null building falls
			// through to the confirmation window.
			if (building != null && building.GetCurrentOperationCrystalsPrice() > (int)PlayerStats.Instance.Crystals)
			{
				CommonUIController.Instance.ShowNotEnoughCrystalsWindow();
			}
			else {
				ShowBuildingCompleteWindow();
			}
		}
		else {
			ConfirmCompleteCurrentOperation();
		}
	}

	public void BMBoost()
	{
		Building building = MapStateController.Instance.GetCurrentBuilding();
		// The same affordability gate as BMComplete, but using the boost price.
		if (building != null && building.GetBoostCrystalsPrice() > (int)PlayerStats.Instance.Crystals)
		{
			CommonUIController.Instance.ShowNotEnoughCrystalsWindow();
		}
		else {
			ShowBuildingBoostWindow();
		}		
	}

	public void ShowBuildingInfoWindow()
	{
		// The window is shown first, because the fields below are filled only if it actually
		// became active in the hierarchy.
		ShowModalWindow(m_BuildingInfoWindow);

		// Update building info
		Building building = MapStateController.Instance.GetCurrentBuilding();
		
		if (m_BuildingInfoWindow != null && m_BuildingInfoWindow.activeInHierarchy)
		{
			if (m_BuildingInfoWindowProductionRateText != null) {
				m_BuildingInfoWindowProductionRateText.text = string.Format("{0} per hour", building.GetCurrentLevelInfo().ProductionRate);
			}

			if (m_BuildingInfoWindowProductionIconCulture != null) {
				m_BuildingInfoWindowProductionIconCulture.SetActive(building.Production == Building.ProductionType.PT_CULTURE);
			}

			if (m_BuildingInfoWindowProductionIconScience != null) {
				m_BuildingInfoWindowProductionIconScience.SetActive(building.Production == Building.ProductionType.PT_SCIENCE);
			}

			if (m_BuildingInfoWindowProductionIconMoney != null) {
				m_BuildingInfoWindowProductionIconMoney.SetActive(building.Production == Building.ProductionType.PT_MONEY);
			}

			// Shows only the icon child that matches this building's ID.
			if (m_BuildingInfoWindowIcons != null)
				SetupBuildingIcons(m_BuildingInfoWindowIcons, building);

			if (m_BuildingInfoWindowTitle != null) 
			{
				string title = SmartLocalization.LanguageManager.Instance.GetTextValue(string.Format("BUILDING_TITLE_{0}", building.ID));
				m_BuildingInfoWindowTitle.text = title;
			}

			if (m_BuildingInfoWindowDesc != null) 
			{
				string desc = SmartLocalization.LanguageManager.Instance.GetTextValue(string.Format("BUILDING_DESC_{0}", building.ID));
				m_BuildingInfoWindowDesc.text = desc;
			}

			if (m_BuildingInfoWindowProduction != null) 
			{
				m_BuildingInfoWindowProduction.text = GetProductionTypeLocalizedText(building.Production);
			}
		}	
		
		// Fills the per-frame values right away, so the first frame shows current numbers.
		UpdateBuildingInfoWindowValues();
	}

	public void HideBuildingInfoWindow()
	{
		HideModalWindow(m_BuildingInfoWindow);
	}

	public void ShowBuildingConstructWindow()
	{
		// The window is shown before the null checks, so if nothing is selected it opens with
		// unchanged contents.
		ShowModalWindow(m_BuildingConstructWindow);
		
    	if (m_BuildingInfoWindow == null)
			return;

		Building building = MapStateController.Instance.GetCurrentBuilding();
		if (building == null)
			return;

		// Prices and stats always come from the level-0 info, whatever level the building is at.
		Building.BuildingLevelInfo levelInfo = building.LevelInfo0;

		// When tutorial 6 starts here, the player is credited exactly the level-0 price of each
		// resource, so the affordability checks below pass.
		if (TutorialSystem.Instance.StartTutorial(6))
		{
			PlayerStats.Instance.Culture += levelInfo.PriceCulture;
			PlayerStats.Instance.Science += levelInfo.PriceScience;
			PlayerStats.Instance.Money += levelInfo.PriceMoney;
		}

		// These results only choose the text colour. They do not block confirmation.
		var cultureIsEnough = PlayerStats.Instance.Culture >= levelInfo.PriceCulture;
		var scienceIsEnough = PlayerStats.Instance.Science >= levelInfo.PriceScience;
		var moneyIsEnough = PlayerStats.Instance.Money >= levelInfo.PriceMoney;
		
		if (m_BuildingConstructWindowCapacityText != null) {
			m_BuildingConstructWindowCapacityText.text = string.Format("{0}", levelInfo.Capacity);
		}

		if (m_BuildingConstructWindowProductionRateText != null) {
			m_BuildingConstructWindowProductionRateText.text = string.Format("{0} per hour", levelInfo.ProductionRate);
		}

		if (m_BuildingConstructWindowCultureText != null) {
			m_BuildingConstructWindowCultureText.text = string.Format("{0}", levelInfo.PriceCulture);
			m_BuildingConstructWindowCultureText.color = cultureIsEnough ? m_InitialPriceTextColor : m_NotEnoughResourceTextColor; 
		}
		
		if (m_BuildingConstructWindowScienceText != null) {
			m_BuildingConstructWindowScienceText.text = string.Format("{0}", levelInfo.PriceScience);
			m_BuildingConstructWindowScienceText.color = scienceIsEnough ? m_InitialPriceTextColor : m_NotEnoughResourceTextColor; 
		}
		
		if (m_BuildingConstructWindowMoneyText != null) {
			m_BuildingConstructWindowMoneyText.text = string.Format("{0}", levelInfo.PriceMoney);
			m_BuildingConstructWindowMoneyText.color = moneyIsEnough ? m_InitialPriceTextColor : m_NotEnoughResourceTextColor;
		}

		if (m_BuildingConstructWindowBuildTimeText != null) {
			// The time is in seconds. Below a day, 3725 s becomes 1 h, then (3725 − 3600) / 60 = 2
			// min, with 5 s left, shown as "01:02:05".
			int dayInSeconds = 24 * 60 * 60;
			int timeValue = levelInfo.ConstructionTime;
			if (timeValue < dayInSeconds)
			{
				int hours = timeValue / (60 * 60);
				int minutes = (timeValue - 60 * 60 * hours) / 60;
				int seconds = timeValue - 60 * 60 * hours - 60 * minutes;
				m_BuildingConstructWindowBuildTimeText.text = string.Format("Build time: {0:00}:{1:00}:{2:00}", hours, minutes, seconds);
			}
			else { // >= 24 hours, show as days
				// From one day up, 93600 s becomes 1 day, plus (93600 − 86400) / 3600 = 2 h, shown
				// as "1d 2h". Exactly 172800 s shows "2d". Leftover minutes and seconds are
				// dropped.
				int days = timeValue / dayInSeconds;
				int hours = (timeValue - dayInSeconds * days) / (60 * 60);
				m_BuildingConstructWindowBuildTimeText.text = hours > 0 ? 
					string.Format("Build time: {0}d {1}h", days, hours) :
					string.Format("Build time: {0}d", days, hours);
			}
		}		

		if (m_BuildingConstructWindowCapacityProgressBar != null) {
			// The fill is this level's share of the configured maximum for the production type.
			// For example, a capacity of 50 against a maximum of 200 fills 0.25.
			float vCapacityProgress = (float)levelInfo.Capacity / GameConfiguration.Instance.GetBuildingsMaxCapacity(building.Production);
			m_BuildingConstructWindowCapacityProgressBar.fillAmount = vCapacityProgress;
		}

		if (m_BuildingConstructWindowProductionProgressBar != null) {
			float vProductionProgress = (float)levelInfo.ProductionRate / GameConfiguration.Instance.GetBuildingsMaxProductionRate(building.Production);
			m_BuildingConstructWindowProductionProgressBar.fillAmount = vProductionProgress;
		}

		if (m_BuildingConstructWindowProductionIconCulture != null) {
			m_BuildingConstructWindowProductionIconCulture.SetActive(building.Production == Building.ProductionType.PT_CULTURE);
		}

		if (m_BuildingConstructWindowProductionIconScience != null) {
			m_BuildingConstructWindowProductionIconScience.SetActive(building.Production == Building.ProductionType.PT_SCIENCE);
		}

		if (m_BuildingConstructWindowProductionIconMoney != null) {
			m_BuildingConstructWindowProductionIconMoney.SetActive(building.Production == Building.ProductionType.PT_MONEY);
		}

		if (m_BuildingConstructWindowIcons != null)
			SetupBuildingIcons(m_BuildingConstructWindowIcons, building);
		
		if (m_BuildingConstructWindowTitle != null) 
		{
			string title = SmartLocalization.LanguageManager.Instance.GetTextValue(string.Format("BUILDING_TITLE_{0}", building.ID));
			m_BuildingConstructWindowTitle.text = title;
		}
		
		if (m_BuildingConstructWindowDesc != null) 
		{
			string desc = SmartLocalization.LanguageManager.Instance.GetTextValue(string.Format("BUILDING_DESC_{0}", building.ID));
			m_BuildingConstructWindowDesc.text = desc;
		}
		
		if (m_BuildingConstructWindowProduction != null) 
		{
			m_BuildingConstructWindowProduction.text = GetProductionTypeLocalizedText(building.Production);
		}
	}

	public void HideBuildingConstructWindow()
	{
		HideModalWindow(m_BuildingConstructWindow);
	}

	public void ShowBuildingUpgradeWindow()
	{
		// The window is shown before the null checks, so it opens even when nothing can be filled
		// in.
		ShowModalWindow(m_BuildingUpgradeWindow);
		
		if (m_BuildingInfoWindow == null)
			return;
		
		Building building = MapStateController.Instance.GetCurrentBuilding();
		if (building == null)
			return;

		// The current level supplies the base values. The next level supplies the increase and the
		// prices.
		Building.BuildingLevelInfo curLevelInfo = building.GetCurrentLevelInfo();
		Building.BuildingLevelInfo nextLevelInfo = building.GetNextLevelInfo();

		// Labels are found by child name. Each named child must exist and must carry a Text
		// component.
		GameObject capacityValue = m_BuildingUpgradeWindow.transform.FindChild("_CapacityValue").gameObject;
		GameObject productionValue = m_BuildingUpgradeWindow.transform.FindChild("_ProductionRateValue").gameObject;
		GameObject cultureValue = m_BuildingUpgradeWindow.transform.FindChild("_CultureValue").gameObject;
		GameObject scienceValue = m_BuildingUpgradeWindow.transform.FindChild("_ScienceValue").gameObject;
		GameObject moneyValue = m_BuildingUpgradeWindow.transform.FindChild("_MoneyValue").gameObject;
		GameObject upgradeTime = m_BuildingUpgradeWindow.transform.FindChild("_UpgradeTime").gameObject;

		if (capacityValue != null) {
			// Shows the current value plus the increase. For example, a capacity of 100 now and
			// 150 at the next level reads "100 + 50".
			int capacityDiff = nextLevelInfo.Capacity - curLevelInfo.Capacity;
			capacityValue.GetComponent<UnityEngine.UI.Text>().text = string.Format("{0} + {1}", building.GetCurrentLevelInfo().Capacity, capacityDiff);
		}

		if (productionValue != null) {
			int productionDiff = nextLevelInfo.ProductionRate - curLevelInfo.ProductionRate;
			productionValue.GetComponent<UnityEngine.UI.Text>().text = string.Format("{0} + {1} per hour", building.GetCurrentLevelInfo().ProductionRate, productionDiff);
		}

		if (cultureValue != null) {
			// These are the costs of reaching the next level, not of the current one.
			cultureValue.GetComponent<UnityEngine.UI.Text>().text = string.Format("{0}", nextLevelInfo.PriceCulture);
		}

		if (scienceValue != null) {
			scienceValue.GetComponent<UnityEngine.UI.Text>().text = string.Format("{0}", nextLevelInfo.PriceScience);
		}

		if (moneyValue != null) {
			moneyValue.GetComponent<UnityEngine.UI.Text>().text = string.Format("{0}", nextLevelInfo.PriceMoney);
		}

		if (upgradeTime != null) {
			upgradeTime.GetComponent<UnityEngine.UI.Text>().text = string.Format("Upgrade time: <ERROR>");
		}
	}

	public void HideBuildingUpgradeWindow()
	{
		HideModalWindow(m_BuildingUpgradeWindow);
	}

	public void ShowBuildingCompleteWindow()
	{
		// The price refresh runs after activation, because UpdateUICrystalsPrices writes this
		// label only while the window is active.
		ShowModalWindow(m_BuildingCompleteWindow);
		
		UpdateUICrystalsPrices();
		
		if (m_BuildingCompleteWindowIcons != null) {
			Building building = MapStateController.Instance.GetCurrentBuilding();
			if (building != null)
				SetupBuildingIcons(m_BuildingCompleteWindowIcons, building);
		}
	}

	public void HideBuildingCompleteWindow()
	{
		HideModalWindow(m_BuildingCompleteWindow);
	}

	public void ShowBuildingConstructForCrystalsWindow()
	{
		ShowModalWindow(m_BuildingConstructForCrystalsWindow);
		if (m_BuildingConstructForCrystalsWindowIcons != null) {
			Building building = MapStateController.Instance.GetCurrentBuilding();
			if (building != null)
            {
                SetupBuildingIcons (m_BuildingConstructForCrystalsWindowIcons, building);

                // The crystal price for construction, separate from the price of the current
                // operation shown elsewhere.
                int crystalsPrice = building.GetConstructionCrystalsPrice();
                m_BuildingConstructForCrystalsWindowCrystalsCount.text = string.Format("{0}", crystalsPrice);
            }
		}
	}

	public void HideBuildingConstructForCrystalsWindow()
	{
		HideModalWindow(m_BuildingConstructForCrystalsWindow);
	}

	public void ShowBuildingBoostWindow()
	{
		ShowModalWindow(m_BuildingBoostWindow);
		
		// Crystals count
		UpdateUICrystalsPrices();
		
		if (m_BuildingBoostWindowIcons != null) {
			Building building = MapStateController.Instance.GetCurrentBuilding();
			if (building != null)
				SetupBuildingIcons(m_BuildingBoostWindowIcons, building);
		}
	}

	public void HideBuildingBoostWindow()
	{
		HideModalWindow(m_BuildingBoostWindow);
	}

	public void ConfirmConstruct()
	{
		Debug.Log("ConfirmConstruct");
		// Tutorial 6 ends, and the construct window closes before the construction attempt.
		TutorialSystem.Instance.FinishTutorial(6);

		HideBuildingConstructWindow();

		// If tutorial 8 starts here, the player gets one crystal before construction.
		if (TutorialSystem.Instance.StartTutorial(8))
		{
			PlayerStats.Instance.Crystals += 1;
		}
		
		Building building = MapStateController.Instance.GetCurrentBuilding();
		int vRes = -1; // Error

		if (building != null)
			vRes = building.Construct();

		// Only a result of 1 leads on, to the crystal offer. A result of -1 (no building) and
		// every other result do nothing further.
		if (vRes == 1) { // Need crystals
			ShowBuildingConstructForCrystalsWindow();
		}
	}

	public void ConfirmUpgrade()
	{
		Debug.Log("ConfirmUpgrade");

		Building building = MapStateController.Instance.GetCurrentBuilding();
		if (building != null) {
			building.Upgrade();
		}

		// The window closes whether or not a building was selected.
		HideBuildingUpgradeWindow();
	}

	public void ConfirmCompleteCurrentOperation()
	{
		Debug.Log("ConfirmCompleteCurrentOperation");

		Building building = MapStateController.Instance.GetCurrentBuilding();
		if (building != null) {
			building.CompleteCurrentOperation();

			// The analytics event is logged whenever a building exists, after
			// CompleteCurrentOperation returns.
			AnalyticsHelper.Instance.BuildingConstructedForCrystals(building.ID);
		}

		HideBuildingCompleteWindow();
	}

	public void ConfirmConstructForCrystals()
	{
		Debug.Log("ConfirmConstructForCrystals");

		HideBuildingConstructForCrystalsWindow();

		Building building = MapStateController.Instance.GetCurrentBuilding();

		int vRes = -1;

		if (building != null)
			vRes = building.ConstructForCrystals();

		// A result of 1 opens the not-enough-crystals window. Any other result, including -1 for
		// no selection, does nothing more.
		if (vRes == 1) {
			CommonUIController.Instance.ShowNotEnoughCrystalsWindow();
		}
	}

	public void ConfirmBoostProduction()
	{
		Debug.Log("ConfirmBoostProduction");

		Building building = MapStateController.Instance.GetCurrentBuilding();

		if (building != null) {
			building.BoostProductionRate();

			// Analytics
			AnalyticsHelper.Instance.BuildingProductionBoostedForCrystals(building.ID);
		}

		HideBuildingBoostWindow();
	}

	public void ConfirmQuitGame()
	{
		// закрываем приложение
		Application.Quit();
	}

	public void HideQuitGameWindow()
	{
		HideModalWindow(m_QuitWindow);
	}

	// ------------------------------------------------------------------------

	void UpdateUIResourceValues()
	{
		// Counter and bar values are set as targets on the Inert components, not written directly.
		PlayerStats pStats = Match3.Instance.PlayerStats;		
		m_MoneyValue.TargetValue = pStats.Money;
		m_MoneyMaxValue.text = string.Format("Max: {0}", pStats.MoneyGlobalLimit);
        // The fill is the amount divided by the global limit, with 1.0f forcing float division.
        // For example, 300 against a limit of 1200 gives 0.25. A limit of zero or below gives 0
        // instead of dividing.
        m_MoneyProgressBar.TargetValue = pStats.MoneyGlobalLimit > 0 ? 1.0f*pStats.Money / pStats.MoneyGlobalLimit : 0;

		m_ScienceValue.TargetValue = pStats.Science;
		m_ScienceMaxValue.text = string.Format("Max: {0}", pStats.ScienceGlobalLimit);
        m_ScienceProgressBar.TargetValue = pStats.ScienceGlobalLimit > 0 ? 1.0f*pStats.Science / pStats.ScienceGlobalLimit : 0;

        m_CultureValue.TargetValue = pStats.Culture;
		m_CultureMaxValue.text = string.Format("Max: {0}", pStats.CultureGlobalLimit);
        m_CultureProgressBar.TargetValue = pStats.CultureGlobalLimit > 0 ? 1.0f * pStats.Culture / pStats.CultureGlobalLimit : 0;

		m_CrystalsValue.TargetValue = (int) pStats.Crystals;
	}

	void UpdateUICrystalsPrices()
	{
		Building building = MapStateController.Instance.GetCurrentBuilding();

		// Each label is written only while its window is active. The complete window and menu D
		// show the current operation's price, and the boost window shows the boost price.
		if (m_BuildingCompleteWindow != null && m_BuildingCompleteWindowCrystalsCount != null && building != null && m_BuildingCompleteWindow.activeInHierarchy)
		{
			m_BuildingCompleteWindowCrystalsCount.text = string.Format("{0}", building.GetCurrentOperationCrystalsPrice());
		}

		if (m_BuildingMenuTypeD != null && m_BuildingMenuTypeDCrystalsCountText != null && building != null && m_BuildingMenuTypeD.activeInHierarchy)
		{
			m_BuildingMenuTypeDCrystalsCountText.text = string.Format("{0}", building.GetCurrentOperationCrystalsPrice());
		}

		if (m_BuildingBoostWindow != null && m_BuildingBoostWindowCrystalsCount != null && building != null && m_BuildingBoostWindow.activeInHierarchy)
		{
			m_BuildingBoostWindowCrystalsCount.text = string.Format("{0}", building.GetBoostCrystalsPrice());
		}

		// In menu B, the boost button, crystal icon and count all follow IsBoostPossible. The
		// count text is rewritten even while it is hidden.
		if (m_BuildingMenuTypeB != null && m_BuildingMenuTypeB.activeInHierarchy && building != null)
		{
			bool productionBoostPossible = building.IsBoostPossible();

			if (m_BuildingMenuTypeBBoostButton != null) {
				m_BuildingMenuTypeBBoostButton.interactable = productionBoostPossible;
			}

			if (m_BuildingMenuTypeBCrystalsIcon != null) {
				m_BuildingMenuTypeBCrystalsIcon.SetActive(productionBoostPossible);
			}

			if (m_BuildingMenuTypeBCrystalsCountText != null) {
				m_BuildingMenuTypeBCrystalsCountText.gameObject.SetActive(productionBoostPossible);
			}

			if (m_BuildingMenuTypeBCrystalsCountText != null) {
				m_BuildingMenuTypeBCrystalsCountText.text = string.Format("{0}", building.GetBoostCrystalsPrice());
			}
		}
	}

	// ------------------------------------------------------------------------

	private void BuildingSelected(int id) {
		// An id of -1 means the selection was cleared.
		if (id != -1) {
			ShowBuildingMenu();
		}
		else {
			HideBuildingMenu();
		}
	}

	private void BuildingStateChanged(int id) {
		// Обновляем меню при изменении состояния сейчас выбранного здания
		if (id == MapStateController.Instance.GetCurrentBuildingId()) {
			ShowBuildingMenu();
		}
	}

	private void BuildingConstructed(int id)
	{
		// Only building 1 being constructed while tutorial 8 is active moves the tutorials on.
		// Tutorial 8 is finished, the building is deselected only if that finish succeeds, and
		// tutorial 9 is then started.
		if (TutorialSystem.Instance.GetActiveTutorialIdx() == 8 && id == 1)
		{
			if (TutorialSystem.Instance.FinishTutorial(8)) {
				MapStateController.Instance.DeselectCurrentBuilding();
			}

			TutorialSystem.Instance.StartTutorial(9);
		}
	}

	private void BuildingResourceGlobalLimitReached(int id)
    {        
        // The event id is used as an index into MapStateController's buildings. An unknown id
        // returns early with the popups unchanged.
        Building building = MapStateController.Instance.GetBuildingByIdx(id);
        if (building == null)
            return;

		// All popups are hidden first. A production type not listed below therefore leaves none
		// visible.
		m_CultureLimitReachedPopup.SetActive(false);
		m_MoneyLimitReachedPopup.SetActive(false);
		m_ScienceLimitReachedPopup.SetActive(false);

        switch (building.Production)
        {
            case Building.ProductionType.PT_CULTURE: m_CultureLimitReachedPopup.SetActive(true); break;
			case Building.ProductionType.PT_MONEY:  m_MoneyLimitReachedPopup.SetActive(true);break;
			case Building.ProductionType.PT_SCIENCE: m_ScienceLimitReachedPopup.SetActive(true); break;
            default: break;
        }
    }

	// ------------------------------------------------------------------------

	void ShowModalWindow(GameObject go)
	{
		if (go != null)	{

			// The window is activated before WindowManager is told about it. WindowManager's
			// GetActiveModalWindow later gates the Escape key in UpdateControls.
			go.SetActive(true);
			WindowManager.Instance.OnModalWindowShow(go, true);
		}
	}

	void HideModalWindow(GameObject go)
	{
		if (go != null) {
			go.SetActive(false);
			WindowManager.Instance.OnModalWindowHide(go);
		}
	}

	void UpdateBuildingMenuState()
	{
		Building building = MapStateController.Instance.GetCurrentBuilding();
		
		if (building == null)
			return;
		
		// Only menu B's case, producing with no upgrade available, adjusts the collect buttons.
		// They are interactable while the stored quantity is positive.
		if (building.CurrentState == Building.State.ST_PRODUCTION && !building.IsUpgradingPossible()) {
	
			bool collectIsPossible = building.ResourceQuantity > 0; 

			SetButtonInteractableSafe(m_BuildingMenuTypeBCollectButtonMoney, collectIsPossible);
			SetButtonInteractableSafe(m_BuildingMenuTypeBCollectButtonCulture, collectIsPossible);
			SetButtonInteractableSafe(m_BuildingMenuTypeBCollectButtonScience, collectIsPossible);
		}
	}

	void UpdateBuildingInfoWindowValues()
	{
		Building building = MapStateController.Instance.GetCurrentBuilding();

		// Runs every frame, but only while the info window is active in the hierarchy.
		if (m_BuildingInfoWindow != null && m_BuildingInfoWindow.activeInHierarchy)
		{
			if (m_BuildingInfoWindowCapacityText != null) {
				m_BuildingInfoWindowCapacityText.text = string.Format("{0}/{1}", building.ResourceQuantity, building.GetCurrentLevelInfo().Capacity);
			}

			if (m_BuildingInfoWindowCapacityProgressBar != null) {
				// The fill is stored quantity divided by capacity. For example, 30 of 120 fills
				// 0.25.
				m_BuildingInfoWindowCapacityProgressBar.fillAmount = (float)building.ResourceQuantity / building.GetCurrentLevelInfo().Capacity;
			}

			if (m_BuildingInfoWindowProductionRateProgressBar != null) {
				m_BuildingInfoWindowProductionRateProgressBar.fillAmount = (float)building.GetCurrentLevelInfo().ProductionRate / GameConfiguration.Instance.GetBuildingsMaxProductionRate(building.Production);
			}

			if(m_BuildingInfoWindowProductionRateBoostGroup != null) {
				m_BuildingInfoWindowProductionRateBoostGroup.SetActive(building.ProductionBoostActive);
			}

			// The remaining boost time and its multiplier are shown only while a boost runs. For
			// example, a rate of 2 shows "x2".
			if (building.ProductionBoostActive) {
				m_BuildingInfoWindowProductionRateBoostElapsedTime.text = CommonUtils.formatTime(building.GetBoostTimerRemainingTime());
				m_BuildingInfoWindowProductionRateBoost.text  = string.Format("x{0}", building.GetBoostRate());
			}
		}
	}

	void SetupBuildingIcons(GameObject icons, Building building)
	{
		if (icons == null || building == null)
			return;

		// Children are matched by name against the building ID. For example, ID 4 shows only the
		// child named "4" and hides the rest. If no child matches, every child is hidden.
		string name = building.ID.ToString();

		for (int i=0, iMax=icons.transform.childCount; i<iMax; i++)
		{
			GameObject child = icons.transform.GetChild(i).gameObject;
			child.SetActive(child.name.Equals(name));
		}
	}

	/// <summary>
	/// Maps a production type to its localized resource name. Any other type yields an empty
	/// string.
	/// </summary>
	string GetProductionTypeLocalizedText(Building.ProductionType type)
	{
		if (type == Building.ProductionType.PT_CULTURE) {
			return SmartLocalization.LanguageManager.Instance.GetTextValue("RESOURCE_CULTURE");
		}
		else if (type == Building.ProductionType.PT_MONEY) {
			return SmartLocalization.LanguageManager.Instance.GetTextValue("RESOURCE_COINS");
		}
		else if (type == Building.ProductionType.PT_SCIENCE) {
			return SmartLocalization.LanguageManager.Instance.GetTextValue("RESOURCE_SCIENCE");
		}
		else {
			return string.Empty;
		}
	}

	void UpdateControls()
	{
		// Escape opens the quit window only when no modal window is active. Otherwise it does
		// nothing here.
		if (Input.GetKeyUp(KeyCode.Escape))
		{						
			if (WindowManager.Instance.GetActiveModalWindow() == null) {
				ShowQuitWindow();
			}
		}
	}

	/// <summary>
	/// Only the collect button for the building's production type stays visible. Any other
	/// production type leaves all three buttons as they were.
	/// </summary>
	void UpdateBuildingMenuTypeBCollectButton() 
	{
		Building building = MapStateController.Instance.GetCurrentBuilding();
		if (building == null)
			return;

		GameObject cultureCollectButton = m_BuildingMenuTypeBCollectButtonCulture;
		GameObject moneyCollectButton = m_BuildingMenuTypeBCollectButtonMoney;
		GameObject scienceCollectButton = m_BuildingMenuTypeBCollectButtonScience;

		if(building.Production == Building.ProductionType.PT_CULTURE) {
			SetGameObjectActiveSafe(cultureCollectButton, true);
			SetGameObjectActiveSafe(moneyCollectButton, false);
			SetGameObjectActiveSafe(scienceCollectButton, false);
		}
		else if(building.Production == Building.ProductionType.PT_MONEY) {
			SetGameObjectActiveSafe(cultureCollectButton, false);
			SetGameObjectActiveSafe(moneyCollectButton, true);
			SetGameObjectActiveSafe(scienceCollectButton, false);
		}
		else if(building.Production == Building.ProductionType.PT_SCIENCE) {
			SetGameObjectActiveSafe(cultureCollectButton, false);
			SetGameObjectActiveSafe(moneyCollectButton, false);
			SetGameObjectActiveSafe(scienceCollectButton, true);
		}
	}

	void SetGameObjectActiveSafe(GameObject gameObject, bool active)
	{
		if (gameObject != null) {
			gameObject.SetActive(active);
		}
	}

	/// <summary>
	/// A missing object or a missing Button component makes this a no-op.
	/// </summary>
	void SetButtonInteractableSafe(GameObject gameObject, bool interactable)
	{
		if (gameObject != null) {			
			Button bt = gameObject.GetComponent<Button>();
			if (bt != null) {
				bt.interactable = interactable;
			}
		}
	}

	// ------------------------------------------------------------------------
	public void ShowMediationTestSuite()
	{
		 AdManager.Instance.ShowMediationTestSuite();

	}
	// ------------------------------------------------------------------------

	class Listener : IGameEventListener
	{
		/// <summary>
		/// Nested so it can call the controller's private handlers. Each override passes the event
		/// id through unchanged.
		/// </summary>
		private MapUIController m_Parent;
		public Listener(MapUIController parent)
		{
			m_Parent = parent;
		}

		// Implementation interface
		public override void BuildingSelected(int id) {
			m_Parent.BuildingSelected(id);
		}

		public override void BuildingStateChanged(int id) {
			m_Parent.BuildingStateChanged(id);
		}

		public override void BuildingConstructed(int id)
		{
			m_Parent.BuildingConstructed(id);
		}

		public override void BuildingResourceGlobalLimitReached(int id)
        {
            m_Parent.BuildingResourceGlobalLimitReached(id);
        }
	}
}
