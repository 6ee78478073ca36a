/*
 * Drives the in-game HUD and its modal windows: the characters shop, results, new age, out of
 * energy, restart confirmation and rate-game windows. Every frame Update copies PlayerStats values
 * into easing labels and progress bars. A nested Listener turns dispatcher events into window
 * calls. Each window is shown or hidden through WindowManager so that it knows the active modal.
 * Purchases go through GameConfiguration prices and PlayerStats resources. The UFO shop item and
 * the energy refill can also be paid for with a rewarded ad, whose result comes back through the
 * listener set on AdManager.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class InGameUIController : MonoBehaviour
{
    /// <summary>
    /// Cached by the Instance getter after the first scene lookup.
    /// </summary>
    static InGameUIController m_Instance = null;

    public GameObject m_HUD;

    public GameObject m_ShopWindow;

    public GameObject m_ResultsWindow;
    public GameObject m_ResultsWindowBestScoresValue;
    public GameObject m_ResultsWindowScoresValue;
    public GameObject m_ResultsWindowIcon;

    public GameObject m_WIPWindow;
    public GameObject m_ConfirmRestartWindow;

    public GameObject m_RadialMenu;

    public GameObject m_RateGameWindow;

    [Header("New Age Achieved Window")]
    public GameObject m_NewAgeAchievedWindow;
    public GameObject m_NewAgeAchievedWindowIcon;
    public Text m_NewAgeAchievedWindowCharacterTitle;
    public Text m_NewAgeAchievedWindowCharacterDesc;

    [Header("Out of Energy Window")]
    public GameObject m_OutOfEnergyWindow;
    public Text m_OutOfEnergyWindowCrystalsAmount0;
    public Text m_OutOfEnergyWindowCrystalsAmount1;
    public Text m_OutOfEnergyWindowRefillPrice;
    public Color m_OutOfEnergyWindowNotEnoughCrystalsColor;
    /// <summary>
    /// Saved in Start so the refill price can go back to its normal colour after it has been tinted
    /// for lacking crystals.
    /// </summary>
    private Color m_OutOfEnergyWindowRefillPriceTextInitialColor;
    public Button m_OutOfEnergyWindowRefillByAdButton;
    public Image m_OutOfEnergyWindowRefillByAdButtonIcon;

    [Header("Resource Panel A")]
    public Animator m_ResourcePanelAAnim;

    public GameObject m_BestScoresObject;
    public InertIntLabel m_ScoresObject;
    public InertIntLabel m_MoneyObject;
    public InertProgressBar m_MoneyProgressBarObject;
    public Text m_MoneyGlobalLimitText;
    public InertIntLabel m_EnergyObject;
    public InertProgressBar m_EnergyProgressBarObject;
    public Text m_EnergyGlobalLimitText;
    public InertIntLabel m_CrystalsObject;
    public InertIntLabel m_CultureObject;
    public InertProgressBar m_CultureProgressBarObject;
    public Text m_CultureGlobalLimitText;
    public InertIntLabel m_ScienceObject;
    public InertProgressBar m_ScienceProgressBarObject;
    public Text m_ScienceGlobalLimitText;

    [Header("Resource Panel B")]
    public Animator m_ResourcePanelBAnim;

    public InertIntLabel m_CultureValue;
    public InertProgressBar m_CultureProgressBar;
    public Text m_CultureGlobalLimit;
    public InertIntLabel m_ScienceValue;
    public InertProgressBar m_ScienceProgressBar;
    public Text m_ScienceGlobalLimit;
    public InertIntLabel m_MoneyValue;
    public InertProgressBar m_MoneyProgressBar;
    public Text m_MoneyGlobalLimit;

    [Header("Combo Popup")]
    public GameObject m_ComboPopup;
    public GameObject m_ComboPopupCaptionGood;
    public GameObject m_ComboPopupCaptionExcellent;
    public GameObject m_ComboPopupCaptionSuper;
    public GameObject m_ComboEnergyReward;
    public Text m_ComboEnergyRewardText;

    /// <summary>
    /// Attached in the constructor and detached in OnDestroy, so events reach this controller for
    /// its whole lifetime.
    /// </summary>
    Listener m_Listener;

    /// <summary>
    /// Set when the ad tutorial starts from the shop. It makes the UFO item affordable and lets the
    /// next UFO purchase skip the ad, and it is cleared after that purchase.
    /// </summary>
    bool m_GiveNextUfoForFree = false;

    /// <summary>
    /// Registers the listener as soon as the object is constructed, before Start runs.
    /// </summary>
    InGameUIController()
    {
        m_Listener = new Listener(this);
        GameEventDispatcher.Instance.AttachListener(m_Listener);
    }

    /// <summary>
    /// Falls back to FindObjectOfType on first access and keeps the result, so later calls skip the
    /// scene search.
    /// </summary>
    public static InGameUIController Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType<InGameUIController>();
            }
            return m_Instance;
        }
    }

    /// <summary>
    /// Wires the shop buttons once and records the refill price's starting colour before any window
    /// can change it.
    /// </summary>
    void Start()
    {
        SetupShopActions();
        SetupRadialMenu();

        if (m_OutOfEnergyWindowRefillPrice != null)
        {
            m_OutOfEnergyWindowRefillPriceTextInitialColor = m_OutOfEnergyWindowRefillPrice.color;
        }

        // Makes the out-of-energy handler the default ad listener until the shop swaps in
        // FreeUfoAdListener.
        AdManager.Instance.SetAdListener(OutOfEnergyAdListener);
    }

    /// <summary>
    /// Runs again on every enable so the radial menu follows tutorial progress after the object is
    /// reactivated.
    /// </summary>
    void OnEnable()
    {
        SetupRadialMenu();
    }

    /// <summary>
    /// Detaches the listener so the dispatcher stops calling into a destroyed controller.
    /// </summary>
    void OnDestroy()
    {
        GameEventDispatcher.Instance.DetachListener(m_Listener);
    }

    /// <summary>
    /// Sets only targets on the easing widgets, which animate toward them on their own, then polls
    /// keyboard input.
    /// </summary>
    void Update()
    {
        PlayerStats playerStats = Match3.Instance.PlayerStats;
        m_ScoresObject.TargetValue = playerStats.Scores;
        m_BestScoresObject.GetComponent<Text>().text = string.Format("Best: {0}", playerStats.BestScores);
        m_MoneyObject.TargetValue = playerStats.Money;
        // Bars take a fraction of the global limit: 50 money with a 200 limit gives 0.25.
        m_MoneyProgressBarObject.TargetValue = 1.0f * playerStats.Money / playerStats.MoneyGlobalLimit;
        m_MoneyGlobalLimitText.text = string.Format("Max: {0}", playerStats.MoneyGlobalLimit);
        m_EnergyObject.TargetValue = playerStats.Energy;
        m_EnergyProgressBarObject.TargetValue = 1.0f * playerStats.Energy / playerStats.EnergyGlobalLimit;
        m_EnergyGlobalLimitText.text = string.Format("Max: {0}", playerStats.EnergyGlobalLimit);
        m_CrystalsObject.TargetValue = playerStats.Crystals;
        m_CultureObject.TargetValue = playerStats.Culture;
        m_CultureProgressBarObject.TargetValue = 1.0f * playerStats.Culture / playerStats.CultureGlobalLimit;
        m_CultureGlobalLimitText.GetComponent<Text>().text = string.Format("Max: {0}", playerStats.CultureGlobalLimit);
        m_ScienceObject.TargetValue = playerStats.Science;
        m_ScienceProgressBarObject.TargetValue = 1.0f * playerStats.Science / playerStats.ScienceGlobalLimit;
        m_ScienceGlobalLimitText.GetComponent<Text>().text = string.Format("Max: {0}", playerStats.ScienceGlobalLimit);

        UpdateControls();
    }

    /// <summary>
    /// Ignored unless the field logic is waiting for the player, so the map cannot open mid-move.
    /// </summary>
    public void OpenMap()
    {
        if (Match3.Instance.GameFieldLogic.CurrentState == GameFieldLogic.LogicState.ST_WAIT_PLAYER_ACTION)
        {
            AppStateController.Instance.ActivateMapState();
        }
    }

    /// <summary>
    /// Finishes the map tutorial first. The shop then opens only between moves and only while the
    /// warehouse is empty, which is the same emptiness that purchases need.
    /// </summary>
    public void OpenCharactersShop()
    {
        TutorialSystem.Instance.FinishTutorial((int)TutorialSystem.TutorialId.TUTORIAL_ID_MAP_INDICATES_AGE);

        // If the ad tutorial starts here, the player's next UFO is granted without watching an ad.
        if(TutorialSystem.Instance.StartTutorial((int)TutorialSystem.TutorialId.TUTORIAL_ID_AD_IS_NEEDED))
        {
            m_GiveNextUfoForFree = true;
        }

        if (Match3.Instance.GameFieldLogic.CurrentState == GameFieldLogic.LogicState.ST_WAIT_PLAYER_ACTION
            && Match3.Instance.GameFieldWarehouse.IsWarehouseEmpty())
        {
            m_ShopWindow.SetActive(true);
            WindowManager.Instance.OnModalWindowShow(m_ShopWindow, true);
            UpdateShopData();

            AnalyticsHelper.Instance.CharactersShopOpened();
        }
    }

    /// <summary>
    /// Adds one click handler per shop entry. The loop covers index 0, the UFO entry, through
    /// m_MaxAgesCount inclusive.
    /// </summary>
    void SetupShopActions()
    {
        GameObject itemsObj = m_ShopWindow.transform.FindChild("ObjectsPanel/ScrollView/Items").gameObject;

        int sliceSize = PlayerStats.m_MaxAgesCount;
        for (int i = 0; i <= sliceSize; ++i)
        {
            // Index 0 maps to the child named "Item 1000", and every other index keeps its own
            // number, so index 2 finds "Item 2".
            int id = getRealItemIdx(i);

            string itemName = string.Format("Item {0}", id);
            GameObject item = itemsObj.transform.FindChild(itemName).gameObject;

            Button buyButton = item.transform.FindChild("BuyButton").gameObject.GetComponent<Button>();

            // item is declared inside the loop body, so each closure captures its own entry rather
            // than the last one.
            buyButton.onClick.AddListener(()=> {
                ShopBuyObjectButtonPressed(item);
            });
        }
    }

    /// <summary>
    /// Refreshes every shop entry's price, icon, visibility and buy button from the current config,
    /// resources and warehouse state.
    /// </summary>
    void UpdateShopData()
    {
        Debug.Log("UpdateShopData");

        GameConfiguration gameConfig = GameConfiguration.Instance;

        GameObject scrollbarObj = m_ShopWindow.transform.FindChild("ObjectsPanel/Scrollbar").gameObject;
        // Puts the scrollbar back at value 1 each time the shop refreshes.
        scrollbarObj.GetComponent<Scrollbar>().value = 1.0f;

        GameObject itemsObj = m_ShopWindow.transform.FindChild("ObjectsPanel/ScrollView/Items").gameObject;

        int sliceSize = PlayerStats.m_MaxAgesCount;
        bool isWarehouseEmpty = Match3.Instance.GameFieldWarehouse.IsWarehouseEmpty();

        // Hidden images in the shop window act as sprite sources for each price icon.
        Image m_ScienceIcon = m_ShopWindow.transform.FindChild("_ScienceIcon").GetComponent<Image>();
        Image m_CultureIcon = m_ShopWindow.transform.FindChild("_CultureIcon").GetComponent<Image>();
        Image m_MoneyIcon = m_ShopWindow.transform.FindChild("_MoneyIcon").GetComponent<Image>();
        Image m_VideoIcon = m_ShopWindow.transform.FindChild("_VideoIcon").GetComponent<Image>();

        for (int i = 0; i <= sliceSize; ++i)
        {
            int id = getRealItemIdx(i);
            // Config entries are offset by one from loop indices, so shop index 3 reads character
            // price 2.
            int price = gameConfig.GetCharacterPrice(i - 1);
            PlayerStats.ResourceType priceResourceType = gameConfig.GetCharacterPriceResourceType(i - 1);

            string itemName = string.Format("Item {0}", id);
            GameObject item = itemsObj.transform.FindChild(itemName).gameObject;
            GameObject priceTextObj = item.transform.FindChild("BuyButton/Text").gameObject;
            Button buyButton = item.transform.FindChild("BuyButton").gameObject.GetComponent<Button>();

            GameObject iconObj = item.transform.FindChild("Icon").gameObject;
            GameObject priceIconObj = item.transform.FindChild("BuyButton/MoneyIcon").gameObject;

            GameObject videoIconObj = item.transform.FindChild("SurpriseIcon").gameObject;

            bool isAffordable;
            bool isAgeAvailable;
            bool isCharacterAvailable;
            bool isAvailable;
            Image priceIconSourceImage = null;
            // Character entries: a character's age index is i - 1, compared against the player's
            // progress.
            if (i != 0)
            {
                isAffordable = PlayerStats.Instance.GetResourceAmount(priceResourceType) >= price;
                // The buy button needs the age reached (LargeGroupId), while the icon needs AgeId.
                // When the icon is hidden, the surprise icon is shown in its place.
                isAgeAvailable = i - 1 <= PlayerStats.Instance.LargeGroupId;
                isCharacterAvailable = i - 1 <= PlayerStats.Instance.AgeId;
                isAvailable = isAgeAvailable && isWarehouseEmpty;
                switch(priceResourceType)
                {
                    case PlayerStats.ResourceType.RT_CULTURE:
                        priceIconSourceImage = m_CultureIcon;
                        break;
                    case PlayerStats.ResourceType.RT_SCIENCE:
                        priceIconSourceImage = m_ScienceIcon;
                        break;
                    case PlayerStats.ResourceType.RT_MONEY:
                        priceIconSourceImage = m_MoneyIcon;
                        break;
                }
            }
            else
            {
                // The UFO entry is always visible and uses the video icon as its price sprite.
                bool isIncentivizedAdAvailable = AdManager.Instance.IsIncentivizedAdAvailable();
                // && binds tighter than ||, so this is (has UFOs and an ad is ready) or free. With
                // 0 UFOs and the free flag set, it is still affordable.
                isAffordable = PlayerStats.Instance.Ufo > 0 && isIncentivizedAdAvailable || m_GiveNextUfoForFree;
                isAgeAvailable = true;
                isCharacterAvailable = true;
                isAvailable = isAgeAvailable && isWarehouseEmpty;
                priceIconSourceImage = m_VideoIcon;
                Debug.LogFormat("PlayerStats.Instance.Ufo = {0}, AdManager.Instance.IsIncentivizedAdAvailable = {1}", PlayerStats.Instance.Ufo, isIncentivizedAdAvailable);
            }

            // Availability decides whether the button exists at all. Affordability only decides
            // whether it can be pressed.
            buyButton.interactable = isAffordable;

            buyButton.gameObject.SetActive(isAvailable);

            // Unavailable entries get a half-transparent icon moved from y 91 down to y 0, which
            // fills the space left by the hidden button.
            iconObj.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, isAvailable ? 1.0f : 0.5f);
            iconObj.SetActive(isCharacterAvailable);
            iconObj.GetComponent<RectTransform>().anchoredPosition = new Vector3(-14.0f, isAvailable ? 91.0f : 0.0f, 0.0f);

            priceIconObj.GetComponent<Image>().sprite = priceIconSourceImage.sprite;

            videoIconObj.SetActive(!isCharacterAvailable);

            // A zero price leaves the label text unchanged.
            if (price != 0)
            {
                Text priceText = priceTextObj.GetComponent<Text>();
                priceText.text = price.ToString();
            }   
        }        
    }

    /// <summary>
    /// Recovers the entry's number from its name and either spends resources on a character or
    /// starts the UFO flow, with or without an ad.
    /// </summary>
    public void ShopBuyObjectButtonPressed(GameObject item)
    {
        TutorialSystem.Instance.FinishTutorial((int)TutorialSystem.TutorialId.TUTORIAL_ID_AD_IS_NEEDED);

        int id = -1;
        // Split(null) splits on whitespace. "Item 3" yields "Item", which fails to parse, and then
        // "3". If no token parses, id ends as 0, because TryParse writes 0 on failure.
        string[] splits = item.name.Split(null);
        foreach (string str in splits)
        {
            if (int.TryParse(str, out id))
            {
                break;
            }
        }

        // "Item 3" gives itemIndex 2. "Item 1000" gives 999, and which branch runs depends on
        // whether that equals GameFieldWarehouse.UFO_OBJECT.
        int itemIndex = id - 1;
        GameConfiguration gameConfig = GameConfiguration.Instance;
        PlayerStats playerStats = PlayerStats.Instance;
        if (itemIndex != GameFieldWarehouse.UFO_OBJECT)
        {
            PlayerStats.ResourceType priceResourceType = gameConfig.GetCharacterPriceResourceType(id - 1);
            int price = gameConfig.GetCharacterPrice(id - 1);
            bool isAffordable = playerStats.GetResourceAmount(priceResourceType) >= price;
            // Affordability and the empty warehouse are checked again at press time. Otherwise
            // nothing is spent and the shop stays open.
            if(Match3.Instance.GameFieldWarehouse.IsWarehouseEmpty() && isAffordable)
            {
                playerStats.SetResourceAmount(priceResourceType, playerStats.GetResourceAmount(priceResourceType) - price);
                Match3.Instance.GameFieldWarehouse.StoreObject(itemIndex);
                CloseCharactersShop();

                AnalyticsHelper.Instance.CharacterBought(itemIndex);
            } 
        }
        else if ((int)playerStats.Ufo > 0 || m_GiveNextUfoForFree)
        {
            Debug.Log("Start watching video-ad to get free Ufo");

            // Without the free flag, the UFO is only granted when the ad reports completion to
            // FreeUfoAdListener.
            if (!m_GiveNextUfoForFree)
            {
                AdManager.Instance.SetAdListener(FreeUfoAdListener);
                AdManager.Instance.ShowIncentivizedAd();
            }
            else
            {
                // The free path reuses the ad-complete handler, so the UFO count, storage, shop
                // closing and follow-up tutorial behave as they do after a watched ad.
                FreeUfoAdListener(AdManager.AdState.AD_INCENTIVIZED_RESULT_COMPLETE);
                m_GiveNextUfoForFree = false;
            }
        }
        Debug.LogFormat("ShopBuyObjectButtonPressed name = {0} id = {1}", item.name, id);
    }

    /// <summary>
    /// Hides the HUD while the results window is up. Both exits below turn it back on.
    /// </summary>
    public void ShowResultsWindow()
    {
        m_HUD.SetActive(false);
        m_ResultsWindow.SetActive(true);
        WindowManager.Instance.OnModalWindowShow(m_ResultsWindow, false);

        m_ResultsWindowBestScoresValue.GetComponent<Text>().text = PlayerStats.Instance.BestScores.ToString();
        m_ResultsWindowScoresValue.GetComponent<Text>().text = PlayerStats.Instance.Scores.ToString();
        // Icon children are named by age number, and only the child whose name matches the current
        // LargeGroupId stays active.
        for (int i = 0; i < m_ResultsWindowIcon.transform.childCount; ++i)
        {
            GameObject icon = m_ResultsWindowIcon.transform.GetChild(i).gameObject;
            icon.SetActive(icon.name.Equals(PlayerStats.Instance.LargeGroupId.ToString()));
        }
    }

    public void CloseCharactersShop()
    {
        m_ShopWindow.SetActive(false);
        WindowManager.Instance.OnModalWindowHide(m_ShopWindow);
        // Saves player data on every close, which persists a purchase made just before.
        PlayerStats.Instance.SerializeData();
    }

    public void ResultsWindowOnCloseButtonPressed()
    {
        // Closing the results window behaves like Continue, which ends on the map.
        ResultWindowOnContinueButtonPressed();
    }

    /// <summary>
    /// Restores the HUD and the window state before starting a new level.
    /// </summary>
    public void ResultsWindowOnRestartButtonPressed()
    {
        m_HUD.SetActive(true);
        m_ResultsWindow.SetActive(false);
        WindowManager.Instance.OnModalWindowHide(m_ResultsWindow);

        Match3.Instance.StartLevel();
    }

    public void ResultWindowOnContinueButtonPressed()
    {
        m_HUD.SetActive(true);
        m_ResultsWindow.SetActive(false);
        WindowManager.Instance.OnModalWindowHide(m_ResultsWindow);

        OpenMap();
    }

    public void ResultsWindowOnLeaderboardsButtonPressed()
    {
        SocialUtils.Instance.ShowLeaderboard();
    }

    public void ResultsWindowOnShareButtonPressed()
    {
        SocialUtils.Instance.ShareResult((int)PlayerStats.Instance.Scores);
    }

    public void ResultsWindowOnAchievementsButtonPressed()
    {
        SocialUtils.Instance.ShowAchievementsUI();
    }

    public void OpenWIPWindow()
    {
        m_WIPWindow.SetActive(true);
        WindowManager.Instance.OnModalWindowShow(m_WIPWindow, true);
    }

    public void HideWIPWindow()
    {
        m_WIPWindow.SetActive(false);
        WindowManager.Instance.OnModalWindowHide(m_WIPWindow);
    }

    /// <summary>
    /// Shows the new age's icon and a localized title and description.
    /// </summary>
    public void ShowNewAgeAchievedWindow()
    {
        // Does nothing while this UI is inactive, for example when the age is reached while
        // another state is shown.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        m_NewAgeAchievedWindow.SetActive(true);
        WindowManager.Instance.OnModalWindowShow(m_NewAgeAchievedWindow, false);

        int largeGroupId = (int)PlayerStats.Instance.LargeGroupId;

        for (int i = 0; i < m_NewAgeAchievedWindowIcon.transform.childCount; ++i)
        {
            GameObject icon = m_NewAgeAchievedWindowIcon.transform.GetChild(i).gameObject;
            icon.SetActive(icon.name.Equals(largeGroupId.ToString()));
        }

        if(m_NewAgeAchievedWindowCharacterTitle != null)
        {
            // Localization keys carry the age number, for example CHARACTER_TITLE_2.
            string characterTitleKey = string.Format("CHARACTER_TITLE_{0}", largeGroupId);
            m_NewAgeAchievedWindowCharacterTitle.text = LanguageManager.Instance.GetTextValue(characterTitleKey);
        }
        if (m_NewAgeAchievedWindowCharacterDesc != null)
        {
            string characterDescKey = string.Format("CHARACTER_DESC_{0}", largeGroupId);
            m_NewAgeAchievedWindowCharacterDesc.text = LanguageManager.Instance.GetTextValue(characterDescKey);
        }
    }

    public void NewAgeAchievedWindowOnCloseButtonPressed()
    {
        m_NewAgeAchievedWindow.SetActive(false);
        WindowManager.Instance.OnModalWindowHide(m_NewAgeAchievedWindow);

        // Closing this window leads into the radial-menu tutorial.
        TutorialSystem.Instance.StartTutorial((int)TutorialSystem.TutorialId.TUTORIAL_ID_MAP_TAP_RADIAL_MENU_BUTTON);
    }

    /// <summary>
    /// Shows the full-refill and ad-refill amounts, then tints the price and the ad button to match
    /// what the player can use right now.
    /// </summary>
    public void ShowOutOfEnergyWindow()
    {
        m_OutOfEnergyWindow.SetActive(true);
        WindowManager.Instance.OnModalWindowShow(m_OutOfEnergyWindow, true);

        // When the refill tutorial starts, the player is given exactly the refill price in
        // crystals, so the first refill shown by the tutorial can be paid.
        if (TutorialSystem.Instance.StartTutorial((int)TutorialSystem.TutorialId.TUTORIAL_ID_OUT_OF_ENERGY_REFILLED))
        {
            PlayerStats.Instance.Crystals += GameConfiguration.Instance.GetEnergyRefillPriceCrystals();
        }

        if (m_OutOfEnergyWindowCrystalsAmount0 != null)
        {
            m_OutOfEnergyWindowCrystalsAmount0.text = PlayerStats.Instance.EnergyGlobalLimit.ToString();
        }
        if (m_OutOfEnergyWindowCrystalsAmount1 != null)
        {
            // A third of the energy limit, the same amount OutOfEnergyAdListener sets after a
            // completed ad.
            m_OutOfEnergyWindowCrystalsAmount1.text = (PlayerStats.Instance.EnergyGlobalLimit / (SInt)3).ToString();
        }
        if (m_OutOfEnergyWindowRefillPrice != null)
        {
            int crystalCost = GameConfiguration.Instance.GetEnergyRefillPriceCrystals();
            m_OutOfEnergyWindowRefillPrice.text = crystalCost.ToString();
            // The price uses the warning colour when the crystals are below the cost, and its
            // saved colour otherwise.
            m_OutOfEnergyWindowRefillPrice.color = (int)PlayerStats.Instance.Crystals >= crystalCost ? m_OutOfEnergyWindowRefillPriceTextInitialColor : m_OutOfEnergyWindowNotEnoughCrystalsColor;
        }
        if (m_OutOfEnergyWindowRefillByAdButton != null)
        {
            // With no ad ready, the button cannot be pressed and its icon drops to half opacity.
            bool isIncentivizedAdAvailable = AdManager.Instance.IsIncentivizedAdAvailable();
            m_OutOfEnergyWindowRefillByAdButton.interactable = isIncentivizedAdAvailable;
            m_OutOfEnergyWindowRefillByAdButtonIcon.color = new Color(1.0f, 1.0f, 1.0f, isIncentivizedAdAvailable ? 1.0f : 0.5f);
        }
    }

    /// <summary>
    /// Combos of 2 or fewer tokens show nothing. 3 shows "good", 4 shows "excellent", and 5 or more
    /// shows "super".
    /// </summary>
    public void ShowComboPopup(int tokensCount)
    {
        if (m_ComboPopup != null && tokensCount > 2)
        {
            int rewardValue = PlayerStats.Instance.GetEnergyRewardForSequence(tokensCount);

            m_ComboPopup.SetActive(true);
            if (m_ComboPopupCaptionGood != null)
            {
                m_ComboPopupCaptionGood.SetActive(tokensCount == 3);
            }
            if (m_ComboPopupCaptionExcellent != null)
            {
                m_ComboPopupCaptionExcellent.SetActive(tokensCount == 4);
            }
            if (m_ComboPopupCaptionSuper != null)
            {
                m_ComboPopupCaptionSuper.SetActive(tokensCount >= 5);
            }
            if(m_ComboEnergyReward != null)
            {
                // The energy reward line appears only when the sequence earns a positive reward.
                m_ComboEnergyReward.SetActive(rewardValue > 0);
            }
            if(m_ComboEnergyRewardText != null && rewardValue > 0)
            {
                m_ComboEnergyRewardText.text = string.Format("+{0}", rewardValue);
            }
        }
    }

    public void CloseOutOfEnergyWindow()
    {
        m_OutOfEnergyWindow.SetActive(false);
        WindowManager.Instance.OnModalWindowHide(m_OutOfEnergyWindow);
    }

    public void OutOfEnergyWindowOnCloseButtonPressed()
    {
        CloseOutOfEnergyWindow();
        OpenMap();
    }

    /// <summary>
    /// Closes the window first in either case. Crystals pay for filling energy to the limit, and a
    /// shortage opens the not-enough-crystals window instead.
    /// </summary>
    public void OutOfEnergyWindowOnRefillEnergyButtonPressed()
    {
        TutorialSystem.Instance.FinishTutorial((int)TutorialSystem.TutorialId.TUTORIAL_ID_OUT_OF_ENERGY_REFILLED);
        CloseOutOfEnergyWindow();

        if ((int)PlayerStats.Instance.Crystals >= GameConfiguration.Instance.GetEnergyRefillPriceCrystals())
        {
            PlayerStats.Instance.Crystals -= (SInt)GameConfiguration.Instance.GetEnergyRefillPriceCrystals();
            PlayerStats.Instance.Energy = PlayerStats.Instance.EnergyGlobalLimit;

            AnalyticsHelper.Instance.EnergyRefilledForCrystals();
        }
        else
        {
            CommonUIController.Instance.ShowNotEnoughCrystalsWindow();
        }
    }

    /// <summary>
    /// Routes the ad's result to the energy handler before showing it, since the shop may have set
    /// FreeUfoAdListener.
    /// </summary>
    public void OutOfEnergyWindowOnWatchAdButtonPressed()
    {
        Debug.Log("Watch Ad button pressed");

        AdManager.Instance.SetAdListener(OutOfEnergyAdListener);
        AdManager.Instance.ShowIncentivizedAd();       
    }

    public void RestartLevel()
    {
        Match3.Instance.StartLevel();

        AnalyticsHelper.Instance.GameSessionRestarted();
    }

    public void ShowConfirmRestartWindow()
    {
        if (Match3.Instance.GameFieldLogic.CurrentState == GameFieldLogic.LogicState.ST_WAIT_PLAYER_ACTION)
        {
            m_ConfirmRestartWindow.SetActive(true);
            WindowManager.Instance.OnModalWindowShow(m_ConfirmRestartWindow, true);
        }
    }

    public void HideConfirmRestartWindow()
    {
        m_ConfirmRestartWindow.SetActive(false);
        WindowManager.Instance.OnModalWindowHide(m_ConfirmRestartWindow);
    }

    /// <summary>
    /// Hides the confirmation before restarting, so no modal stays registered with WindowManager.
    /// </summary>
    public void ConfirmRestart()
    {
        HideConfirmRestartWindow();
        RestartLevel();
    }

    /// <summary>
    /// Forwards the dispatcher events this UI reacts to into the matching parent methods.
    /// </summary>
    class Listener : IGameEventListener
    {
        InGameUIController m_Parent;

        public Listener(InGameUIController parent)
        {
            m_Parent = parent;
        }

        override public void GameOver()
        {
            m_Parent.ShowResultsWindow();
        }

        override public void NewAgeAchieved()
        {
            if (m_Parent != null)
            {
                m_Parent.ShowNewAgeAchievedWindow();
            }
        }

        override public void OutOfEnergy()
        {
            m_Parent.ShowOutOfEnergyWindow();
        }

        override public void ComboHappened(int count)
        {
            m_Parent.ShowComboPopup(count);
        }

        override public void NewGameStarted()
        {
            // Equality means the rate prompt appears for the fourth game only, not for later ones.
            if(PlayerStats.Instance.GameNum == 4)
            {
                m_Parent.ShowRateGameWindow();
            }            
        }
    }

    /// <summary>
    /// The radial menu is visible only after the gameplay tutorial is finished.
    /// </summary>
    void SetupRadialMenu()
    {
        if(m_RadialMenu != null)
        {
            m_RadialMenu.SetActive(PlayerStats.Instance.GamePlayTutorialFinished);
        }
    }

    public void ShowRateGameWindow()
    {
        m_RateGameWindow.SetActive(true);
        WindowManager.Instance.OnModalWindowShow(m_RateGameWindow, true);
    }

    public void HideRateGameWindow()
    {
        m_RateGameWindow.SetActive(false);
        WindowManager.Instance.OnModalWindowHide(m_RateGameWindow);
    }

    public void ConfirmRateGame()
    {
        HideRateGameWindow();
        SocialUtils.Instance.RateApp(); 
    }

    /// <summary>
    /// Escape opens the map only when the radial menu is showing and no modal window is active.
    /// </summary>
    void UpdateControls()
    {
        if(Input.GetKeyUp(KeyCode.Escape))
        {
            if(m_RadialMenu != null && m_RadialMenu.activeInHierarchy && WindowManager.Instance.GetActiveModalWindow() == null)
            {
                OpenMap();
            }            
        }
    }

    /// <summary>
    /// A completed ad sets energy to a third of the limit and closes the window. An incomplete ad
    /// only closes it. Any other state is ignored.
    /// </summary>
    public void OutOfEnergyAdListener(AdManager.AdState state)
    {
        Debug.LogFormat("OutOfEnergyAdListener state = {0}", state.ToString());

        if (state == AdManager.AdState.AD_INCENTIVIZED_RESULT_COMPLETE)
        {
            // Assigns rather than adds, so any energy left over is replaced.
            PlayerStats.Instance.Energy = PlayerStats.Instance.EnergyGlobalLimit / (SInt)3;

            AnalyticsHelper.Instance.EnergyRefilledByRewardedAd();

            HideOutOfEnergyWindowIfVisible();
        }
        else if (state == AdManager.AdState.AD_INCENTIVIZED_RESULT_INCOMPLETE)
        {
            HideOutOfEnergyWindowIfVisible();
        }
    }

    /// <summary>
    /// A completed ad uses up one UFO, stores it in the warehouse and closes the shop. An
    /// incomplete ad only closes the shop.
    /// </summary>
    public void FreeUfoAdListener(AdManager.AdState state)
    {
        Debug.LogFormat("FreeUfoAdListener state = {0}", state.ToString());

        if (state == AdManager.AdState.AD_INCENTIVIZED_RESULT_COMPLETE)
        {
            int itemIndex = GameFieldWarehouse.UFO_OBJECT;
            // Clamped at zero, so the free path with 0 UFOs does not go negative.
            PlayerStats.Instance.Ufo = (SInt)Mathf.Max((int)(PlayerStats.Instance.Ufo - (SInt)1), 0);
            Match3.Instance.GameFieldWarehouse.StoreObject(itemIndex);
            CloseCharactersShop();

            AnalyticsHelper.Instance.CharacterBought(itemIndex);

            TutorialSystem.Instance.StartTutorial((int)TutorialSystem.TutorialId.TUTORIAL_ID_AD_IS_NEEDED_FOLLOW_UP);
        }
        else if (state == AdManager.AdState.AD_INCENTIVIZED_RESULT_INCOMPLETE)
        {
            CloseCharactersShop();
        }
    }

    /// <summary>
    /// Checks the active modal first, because the default ad listener can fire when this window is
    /// not the one showing.
    /// </summary>
    void HideOutOfEnergyWindowIfVisible()
    {
        if(WindowManager.Instance.GetActiveModalWindow() == m_OutOfEnergyWindow)
        {
            CloseOutOfEnergyWindow();
        }
    }

    /// <summary>
    /// The UFO entry sits at index 0 but is named with 1000. For example, 0 gives 1000 and 4 gives
    /// 4.
    /// </summary>
    int getRealItemIdx(int i)
    {
        return i == 0 ? 1000 /*UFO*/ : i;
    }
}
