/*
 * Drives the whole game through GameTest's session. Each test starts from a fresh or saved state
 * and acts through text commands (swipe, tap, drop, wait, click, key, focus), UI handler names
 * passed to Press, or direct calls. It then checks the screen summary, board strings, PlayerStats
 * and the log in Output. Session.Screen() opens with a header naming the state, the top window and
 * the tutorial step, which many tests match with StartsWith. UnbiasedTime.Shift moves the clock
 * forward and HZIncentivizedAd.QueueCompletedAd makes the next ad finish, so regeneration and ad
 * rewards are tested without real waiting.
 */
using System;
using Heyzap;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test for each thing the game does, on the start program's scene and commands.</summary>
public class SceneTests : GameTest
{
	/// <summary>
	/// Scene paths of the two shops' item rows; a row name plus "/BuyButton" gives that row's buy
	/// button.
	/// </summary>
	const string ShopItems = "GameState/InGameUI/ShopWindow/ObjectsPanel/ScrollView/Items/";
	const string CrystalItems = "Canvas/CrystalsShopWindow/CrystalsPanel/ScrollView/Items/";

	/// <summary>
	/// Reads the label of the UI Text found at a scene path.
	/// </summary>
	static string Text(string path)
	{
		return Find(path).GetComponent<Text>().text;
	}

	/// <summary>
	/// Ends the game: the board is full but (4, 0), with no two neighbours alike and every level above
	/// what spawns, so the slide into (4, 0) and a new token on the cell it left fill it.
	/// </summary>
	void EndGame()
	{
		SetBoard("#abc.#", "#cd9a#", "#9abc#", "#bcd9#", "#d9ab#", "######");
		Run("swipe 3 0 right");
	}

	[Fact]
	public void Start_FirstRunPlaysTheTutorialBoardThenTheMapOpens()
	{
		// A first run with no save opens gameplay on the tutorial's fixed board at step 0, and the
		// board drawn on screen matches the logical board.
		Start();
		Assert.StartsWith("== gameplay | window: none | tutorial: 0 [Hint0] ==", Session.Screen());
		Assert.Equal("#.0.0#/#..0.#/#0..0#/#0.0.#/#.0.0#/######", Board());
		Assert.Equal(Board(), ScreenBoard());
		Assert.True(Stats.SessionInProgress);

		// After quitting, the statics are reset, so the next start reads the save; it now lands on
		// the map with the gameplay objects inactive.
		Run("quit");
		ResetStatics();
		StartSaved(true);
		Assert.StartsWith("== map | window: none | tutorial: none ==", Session.Screen());
		Assert.Equal(AppStateController.State.ST_MAP, AppStateController.Instance.CurrentState());
		Assert.False(Glue.Instance.m_GameStateObject.activeSelf);
		Assert.Contains("buildings: 0 production 0/150, 1 locked, 2 locked", Session.Screen());
	}

	[Fact]
	public void Slide_SpawnsMergesChainsAndRewards()
	{
		StartSaved(false, ps => ps.Energy = 100);
		SetBoard("#332.#", "#1.2.#", "#1...#", "#1...#", "#.1..#", "######");

		// The 1 slides up column 2 and stops at (2,1), under the 3. It links with the three 1s in
		// column 1 and becomes a 2 at (2,1). That 2 joins the 2s at (3,1) and (3,0) into a 3,
		// which joins the 3s at (1,0) and (2,0) into a 4: three merges in one chain.
		Run("swipe 2 4 up");

		Assert.Equal('4', At(2, 1));
		Assert.Equal(3, CountTokens());
		Assert.Equal(Board(), ScreenBoard());
		// Energy drops by one for the slide and rises by five for the combo shown in the popup.
		// Scores count four 1s at 20, three 2s at 30 and three 3s at 40. The 4 plus the two tokens
		// spawned by the turn leave three on the board.
		Assert.Equal(100 - 1 + 5, (int)Stats.Energy);
		Assert.Equal(4 * 20 + 3 * 30 + 3 * 40, (int)Stats.Scores);
		Assert.Equal(8, (int)Stats.Culture);
		InGameUIController ui = InGameUIController.Instance;
		Assert.True(ui.m_ComboPopupCaptionGood.activeInHierarchy);
		Assert.Equal("+5", ui.m_ComboEnergyRewardText.text);
		Assert.Equal("NewAgeAchievedWindow", TopWindow());
		Assert.Contains("CharacterTitle=Smith", Session.Screen());
	}

	[Fact]
	public void Tutorial_FirstGameSwipesTheFreeUfoAndTheMapGuides()
	{
		Start();
		string board = Board();
		// At step 0 the swipe at (3,3) changes nothing and costs nothing, while the same swipe at
		// step 1 plays.
		Run("swipe 3 3 up");
		Assert.Equal(board, Board());
		Assert.Equal(150, (int)Stats.Energy);

		Run("swipe 3 1 left");
		Assert.Equal('1', At(1, 1));
		Assert.StartsWith("== gameplay | window: NewAgeAchievedWindow | tutorial: 1 [Hint1] ==", Session.Screen());

		// Ending this step finishes the primary tutorial, so no tutorial is active afterwards.
		Run("swipe 3 3 up");
		Assert.Equal("#..1.#/#1...#/#...0#/#....#/#.0.0#/######", Board());
		Assert.Equal(-1, TutorialSystem.Instance.GetActiveTutorialIdx());
		Assert.True(Stats.GamePlayPrimaryTutorialFinished);

		Press("InGameUIController", "NewAgeAchievedWindowOnCloseButtonPressed");
		Press("InGameUIController", "OpenCharactersShop");
		Assert.StartsWith("== gameplay | window: ShopWindow | tutorial: 11 [Hint11] ==", Session.Screen());
		// During the tutorial the Item 1000 row puts a UFO in the reserve. Dropping it on (1,1)
		// removes that token and empties the reserve.
		Run("click " + ShopItems + "Item 1000/BuyButton");
		Assert.StartsWith("== gameplay | window: none | tutorial: 12 [Hint12] ==", Session.Screen());
		Assert.Contains("reserve: UFO", Session.Screen());
		Run("drop 1 1");
		Assert.Equal('.', At(1, 1));
		Assert.StartsWith("== gameplay | window: none | tutorial: none ==", Session.Screen());
		Assert.Contains("reserve: empty", Session.Screen());

		// From now on a swipe counts a turn. Energy has fallen by one per moving swipe, from 150
		// to 147 over three swipes.
		int turn = Match3.Instance.GameFieldLogic.TurnId;
		Run("swipe 4 2 left");
		Assert.Equal(turn + 1, Match3.Instance.GameFieldLogic.TurnId);
		Assert.Equal(147, (int)Stats.Energy);

		// With the gameplay tutorial marked finished, a restart opens the map tutorial at step 4.
		Stats.GamePlayTutorialFinished = true;
		Restart();
		Assert.StartsWith("== map | window: none | tutorial: 4 [Hint4] ==", Session.Screen());

		// Tapping building 1 before building 0 selects nothing. Once 0 has been tapped, the tap on
		// 1 moves the tutorial to step 5, and constructing, confirming and completing the building
		// walk steps 6, 8 and 9.
		Run("tap 1");
		Assert.Equal(-1, MapStateController.Instance.GetCurrentBuildingId());
		Run("tap 0");
		Run("tap 1");
		Assert.StartsWith("== map | window: none | tutorial: 5 [Hint5] ==", Session.Screen());
		Press("MapUIController", "BMConstruct");
		Assert.StartsWith("== map | window: BuildingConstructWindow | tutorial: 6 [Hint6] ==", Session.Screen());
		Press("MapUIController", "ConfirmConstruct");
		Assert.StartsWith("== map | window: none | tutorial: 8 [Hint8] ==", Session.Screen());
		Press("MapUIController", "BMComplete");
		Assert.Equal(Building.State.ST_PRODUCTION, MapStateController.Instance.GetBuildingByIdx(1).CurrentState);
		Assert.StartsWith("== map | window: none | tutorial: 9 [Hint9] ==", Session.Screen());
		Press("MapUIController", "PlayGame");
		Assert.StartsWith("== gameplay | window: none | tutorial: none ==", Session.Screen());

		// Returning to the map gives step 10. Tapping building 0 ends the map tutorial, after
		// which building 1 can be selected.
		Press("InGameUIController", "OpenMap");
		Assert.StartsWith("== map | window: none | tutorial: 10 [Hint10] ==", Session.Screen());
		Run("tap 0");
		Assert.StartsWith("== map | window: none | tutorial: none ==", Session.Screen());
		Run("tap 1");
		Assert.Equal(1, MapStateController.Instance.GetCurrentBuildingId());
	}

	[Fact]
	public void Continue_RestartRestoresTheLevel()
	{
		// Two tutorial swipes cost 2 energy and score 60. A restart brings back that board, energy
		// and score.
		Start();
		Run("swipe 3 1 left");
		Run("swipe 3 3 up");
		string board = Board();

		Restart();

		Assert.StartsWith("== gameplay", Session.Screen());
		Assert.Equal(board, Board());
		Assert.Equal(board, ScreenBoard());
		Assert.Equal(148, (int)Stats.Energy);
		Assert.Equal(60, (int)Stats.Scores);
	}

	[Fact]
	public void CharactersShop_BuysACharacterWithResources()
	{
		// Only the first shop row has a buy button in this state. Buying it puts character 0 in
		// the reserve, takes 50 of the 250 money and closes the shop; while the reserve is full,
		// the shop does not open.
		StartSaved(false);
		Press("InGameUIController", "OpenCharactersShop");
		Assert.Equal("ShopWindow", TopWindow());
		Assert.NotNull(Find(ShopItems + "Item 1/BuyButton"));
		Assert.Null(Find(ShopItems + "Item 2/BuyButton"));

		Run("click " + ShopItems + "Item 1/BuyButton");

		Assert.Null(TopWindow());
		Assert.Contains("reserve: character 0", Session.Screen());
		Assert.Equal(200, (int)Stats.Money);
		Press("InGameUIController", "OpenCharactersShop");
		Assert.Null(TopWindow());
	}

	[Fact]
	public void Reserve_DropsACharacterOnACellAndTheUfoOnAToken()
	{
		// Culture 100 lets Item 2 be bought, and dropping it on the empty (2,2) places a level 1
		// token.
		StartSaved(false, ps => ps.Culture = 100);
		SetBoard("#1...#", "#....#", "#....#", "#....#", "#...2#", "######");
		Press("InGameUIController", "OpenCharactersShop");
		Run("click " + ShopItems + "Item 2/BuyButton");

		Run("drop 2 2");
		Assert.Equal('1', At(2, 2));
		Assert.Contains("reserve: empty", Session.Screen());

		// With a completed ad queued, the Item 1000 row fills the reserve with a UFO. Dropping it
		// on the 2 at (4,4) removes just that token and plays the destroyer animation.
		HZIncentivizedAd.QueueCompletedAd();
		Press("InGameUIController", "OpenCharactersShop");
		Run("click " + ShopItems + "Item 1000/BuyButton");
		Assert.Contains("reserve: UFO", Session.Screen());
		Assert.Equal(3, (int)Stats.Ufo);
		Assert.Null(TopWindow());
		int tokens = CountTokens();
		Run("drop 4 4");

		Assert.Equal('.', At(4, 4));
		Assert.Equal(tokens - 1, CountTokens());
		Assert.True(Glue.Instance.m_TokenDestroyerAnimation.activeSelf);
		Assert.Contains("reserve: empty", Session.Screen());
	}

	[Fact]
	public void OutOfEnergy_RefillsForCrystalsOrByAd()
	{
		// With no energy, a swipe moves nothing and opens OutOfEnergyWindow. A refill costs 12
		// crystals, so with none the NotEnoughCrystalsWindow appears instead.
		StartSaved(false, ps => ps.Energy = 0);
		SetBoard("#....#", "#....#", "#....#", "#....#", "#1...#", "######");
		string board = Board();

		Run("swipe 1 4 up");
		Assert.Equal(board, Board());
		Assert.Equal("OutOfEnergyWindow", TopWindow());
		Assert.Contains("EnergyForCrystals=150 | EnergyForAd=50 | RefillPrice=12", Session.Screen());
		Press("InGameUIController", "OutOfEnergyWindowOnRefillEnergyButtonPressed");
		Assert.Equal("NotEnoughCrystalsWindow", TopWindow());
		Press("CommonUIController", "HideNotEnoughCrystalsWindow");

		// With 20 crystals the refill restores 150 energy and leaves 8 crystals.
		Stats.Crystals = 20;
		Run("swipe 1 4 up");
		Press("InGameUIController", "OutOfEnergyWindowOnRefillEnergyButtonPressed");
		Assert.Equal(150, (int)Stats.Energy);
		Assert.Equal(8, (int)Stats.Crystals);
		Assert.Null(TopWindow());

		// A queued completed ad makes the ad button interactable, and watching the ad gives 50
		// energy.
		Stats.Energy = 0;
		HZIncentivizedAd.QueueCompletedAd();
		Run("swipe 1 4 up");
		Assert.True(InGameUIController.Instance.m_OutOfEnergyWindowRefillByAdButton.interactable);
		Press("InGameUIController", "OutOfEnergyWindowOnWatchAdButtonPressed");
		Assert.Equal(50, (int)Stats.Energy);
		Assert.Null(TopWindow());
	}

	[Fact]
	public void Regeneration_EnergyAndUfosComeBackWhileClosed()
	{
		// While the game is closed, 65 minutes give 65 energy at one a minute, plus 2 UFOs. Three
		// more hours reach the energy cap of 150 but add only one UFO, which stops at 4.
		StartSaved(false, ps => { ps.Energy = 20; ps.Ufo = 1; });
		Run("quit");
		ResetStatics();
		UnbiasedTime.Shift = TimeSpan.FromMinutes(65);
		Start();
		Assert.Equal(20 + 65, (int)Stats.Energy);
		Assert.Equal(1 + 2, (int)Stats.Ufo);

		UnbiasedTime.Shift += TimeSpan.FromHours(3);
		Run("wait 1");
		Assert.Equal(150, (int)Stats.Energy);
		Assert.Equal(4, (int)Stats.Ufo);
	}

	[Fact]
	public void Map_ConstructsAndCollectsInOrder()
	{
		// At age 2, building 1 is unlocked. Constructing it costs 150 of the 250 money and takes
		// 30 seconds, during which menu D shows a crystal count of 1.
		StartSaved(true, ps => ps.AgeId = 2);
		Assert.Contains("buildings: 0 production 0/150, 1 unlocked, 2 locked", Session.Screen());

		Run("tap 1");
		Assert.Contains("BuildingMenuA: Title=Campfire", Session.Screen());
		Press("MapUIController", "BMConstruct");
		Assert.Contains("PriceMoney=150", Session.Screen());
		Assert.Contains("BuildTime=Build time: 00:00:30", Session.Screen());
		Press("MapUIController", "ConfirmConstruct");
		Assert.Equal(100, (int)Stats.Money);
		Assert.Contains("1 constructing", Session.Screen());
		Assert.Contains("BuildingMenuD: Title=Campfire | CrystalsCount=1", Session.Screen());

		// After 31 seconds the building produces with capacity 60, and building 2 unlocks. 16 more
		// seconds yield one culture, collected by tapping the building.
		Run("wait 31");
		Assert.Contains("1 production 0/60, 2 unlocked, 3 locked", Session.Screen());
		Assert.Contains("Money 100 Max: 800", Session.Screen());

		Run("wait 16");
		Run("tap 1");
		Assert.Equal(1, (int)Stats.Culture);
		Assert.Contains("BuildingMenuB: Title=Campfire", Session.Screen());
	}

	[Fact]
	public void Switch_MapAndGameplayWithTransitionAndInterstitial()
	{
		// The fifth game's start shows no interstitial. With the clock moved on three minutes,
		// leaving for the map logs that no interstitial is available.
		StartSaved(true, ps => ps.GameNum = 5);
		Run("wait 2");
		Press("MapUIController", "PlayGame");
		Assert.StartsWith("== gameplay", Session.Screen());
		string board = Board();
		Assert.DoesNotContain("Interstitial ad: none available", Output);

		UnbiasedTime.Shift = TimeSpan.FromMinutes(3);
		Run("key escape");
		Assert.StartsWith("== map | window: none", Session.Screen());
		Assert.Contains("Interstitial ad: none available", Output);

		// Going back to the game keeps the board. OpenMap shows a transition screen, which is gone
		// after 0.6 seconds.
		Press("MapUIController", "PlayGame");
		Assert.Equal(board, Board());

		InGameUIController.Instance.OpenMap();
		Assert.NotNull(Find("Canvas/TransitionScreen"));
		Session.Frames(0.6f);
		Assert.Null(Find("Canvas/TransitionScreen"));
	}

	[Fact]
	public void MainMenu_ContinuesTheLevelAndOpensItsWindows()
	{
		// With a level in progress, the main menu offers Continue and Restart but no Play, and
		// each of its windows opens and closes. Play then returns to the same board.
		Start();
		Run("swipe 3 1 left");
		string board = Board();
		Glue.Instance.m_MainMenuStateObject.SetActive(true);
		Assert.StartsWith("== main menu", Session.Screen());
		Assert.Null(Find("MainMenu/MainMenuUI/PlayButton"));
		Assert.NotNull(Find("MainMenu/MainMenuUI/ContinueButton"));
		Assert.NotNull(Find("MainMenu/MainMenuUI/RestartButton"));

		foreach (string window in new string[] { "Options", "Quit", "HowToPlay" })
		{
			Press("MainMenuUIController", "Show" + window + "Window");
			Assert.NotNull(Find("MainMenu/MainMenuUI/" + window + "Window"));
			Press("MainMenuUIController", "Hide" + window + "Window");
			Assert.Null(Find("MainMenu/MainMenuUI/" + window + "Window"));
		}

		Press("MainMenuUIController", "PlayGame");
		Assert.False(Glue.Instance.m_MainMenuStateObject.activeSelf);
		Assert.StartsWith("== gameplay", Session.Screen());
		Assert.Equal(board, Board());
	}

	[Fact]
	public void Options_SoundAndMusicAreSavedAndFollowed()
	{
		// Muting sound and music fades them within 3 seconds, to silent and to near silent. Hiding
		// the options window writes the choice to the save, and after a restart the loaded
		// settings show as the radial menu's off buttons.
		StartSaved(true);
		Press("MapUIController", "ShowOptionsWindow");
		Assert.Equal("OptionsWindow", TopWindow());
		Press("MapUIController", "ToggleSound");
		Press("MapUIController", "ToggleMusic");
		Run("wait 3");
		Assert.Equal(0, Find("Audio/Sound").GetComponent<AudioSource>().volume);
		Assert.True(Find("Audio/Music").GetComponent<AudioSource>().volume < 0.1f);
		Press("MapUIController", "HideOptionsWindow");
		Assert.False(ReadSave().m_SoundEnabled);

		Restart();
		Assert.False(Stats.SoundEnabled);
		Assert.False(Stats.MusicEnabled);
		Press("MapUIController", "PlayGame");
		RadialMenu radial = InGameUIController.Instance.m_RadialMenu.GetComponent<RadialMenu>();
		Assert.True(radial.m_SoundOffButton.activeSelf);
		Assert.False(radial.m_SoundOnButton.activeSelf);
		Assert.True(radial.m_MusicOffButton.activeSelf);
	}

	[Fact]
	public void CrystalsShop_ShowsPacksAndAnUnpaidPurchaseFails()
	{
		StartSaved(true);
		Press("CommonUIController", "ShowCrystalsShopWindow");
		Assert.Equal("CrystalsShopWindow", TopWindow());
		Assert.Equal("50", Text(CrystalItems + "Item 1/CrystalsCountValue"));
		Assert.Equal("1250", Text(CrystalItems + "Item 6/CrystalsCountValue"));
		Assert.Equal("$0.99", Text(CrystalItems + "Item 1/BuyButton/Text"));
		Assert.Equal("$5.99", Text(CrystalItems + "Item 6/BuyButton/Text"));

		// Buying shows WIPWindow first. 0.1 seconds later the unpaid purchase shows
		// PurchaseFailureWindow with the declined-payment text and adds no crystals.
		Find(CrystalItems + "Item 1/BuyButton").GetComponent<Button>().onClick.Invoke();
		Assert.Equal("WIPWindow", TopWindow());
		Session.Frames(0.1f);

		Assert.Equal("PurchaseFailureWindow", TopWindow());
		Assert.Equal(LanguageManager.Instance.GetTextValue("PURCHASE_FAILURE_PAYMENT_DECLINED"), Text("Canvas/PurchaseFailureWindow/Description"));
		Assert.Equal(0, (int)Stats.Crystals);
	}

	[Fact]
	public void Results_ButtonsAndTheRateWindowAfterTheFourthGame()
	{
		// Filling the board ends the game. The results show the 70 scores, which become the best,
		// and the session ends with the tutorial marked finished. Each results button writes its
		// action to Output.
		StartSaved(false, ps => ps.GameNum = 2);
		Stats.Scores = 70;
		EndGame();
		Assert.Equal(0, Match3.Instance.GameFieldLogic.GetEmptyCellsCount());
		Assert.Equal("ResultsWindow", TopWindow());
		Assert.False(InGameUIController.Instance.m_HUD.activeSelf);
		Assert.Equal("70", Text("GameState/InGameUI/ResultsWindow/ScoresValue"));
		Assert.Equal(70, (int)Stats.BestScores);
		Assert.False(Stats.SessionInProgress);
		Assert.True(Stats.GamePlayTutorialFinished);

		Press("InGameUIController", "ResultsWindowOnLeaderboardsButtonPressed");
		Assert.Contains(ConfigurationProperties.GP_LEADERBOARD_ID + ": Player 70", Output);
		Press("InGameUIController", "ResultsWindowOnShareButtonPressed");
		Assert.Contains("Share: " + string.Format(ConfigurationProperties.SHARE_TEXT, 70), Output);
		Press("InGameUIController", "ResultsWindowOnAchievementsButtonPressed");
		Assert.Contains("Achievements:", Output);

		// Restarting takes GameNum from 2 to 4 and opens RateGameWindow. Confirming opens the
		// store page and closes the window.
		Press("InGameUIController", "ResultsWindowOnRestartButtonPressed");
		Assert.Equal(4, (int)Stats.GameNum);
		Assert.Equal("RateGameWindow", TopWindow());
		Press("InGameUIController", "ConfirmRateGame");
		Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=" + ConfigurationProperties.GP_PACKAGE_NAME, Output);
		Assert.Null(TopWindow());

		// On a second game over, Continue leads to the map.
		EndGame();
		Press("InGameUIController", "ResultWindowOnContinueButtonPressed");
		Assert.StartsWith("== map | window: none", Session.Screen());
	}

	[Fact]
	public void Save_OnFocusLossGameOverAndQuit()
	{
		// The save is written on focus loss, on game over and on the quit inside Restart, so each
		// newer crystal count is the one read back. With the tutorial finished, the restart opens
		// the map.
		StartSaved(false);
		Stats.Crystals = 7;
		Run("focus off");
		Assert.Equal(7, (int)ReadSave().m_Crystals);
		Run("focus on");

		Stats.Crystals = 8;
		EndGame();
		Assert.Equal(8, (int)ReadSave().m_Crystals);
		Assert.True(ReadSave().m_GamePlayTutorialFinished);

		Stats.Crystals = 9;
		Restart();
		Assert.Equal(9, (int)Stats.Crystals);
		Assert.True(Stats.GamePlayTutorialFinished);
		Assert.StartsWith("== map", Session.Screen());
	}

	[Fact]
	public void Notifications_ScheduledOnFocusLossAndCancelledOnReturn()
	{
		StartSaved(true, ps => { ps.Energy = 10; ps.AgeId = 1; });
		Run("tap 1");
		Press("MapUIController", "BMConstruct");
		Press("MapUIController", "ConfirmConstruct");

		// With 10 energy and a building under construction, losing focus schedules three
		// notifications. One is the energy refill after 60 s × (150 − 10), one is the
		// construction's end within its 30 seconds, and one falls a day later. Regaining focus
		// cancels them all.
		Run("focus off");
		string title = LanguageManager.Instance.GetTextValue("GAME_TITLE");
		Assert.Collection(UnityAndroidLocalNotifications.Scheduled,
			n => { Assert.Equal(60 * (150 - 10), n.delay); Assert.Equal(title, n.title); Assert.Equal(LanguageManager.Instance.GetTextValue("NOTIF_ENERGY_REFILLED"), n.text); },
			n => Assert.InRange(n.delay, 25, 30),
			n => Assert.Equal(24 * 60 * 60, n.delay));

		Run("focus on");
		Assert.Empty(UnityAndroidLocalNotifications.Scheduled);
	}

	[Fact]
	public void Analytics_EventsAndTheAchievementOfTheAge()
	{
		StartSaved(false);
		SetBoard("#22..#", "#....#", "#....#", "#....#", "#..2.#", "######");
		// The 2 at (3,4) slides up to (3,0) beside the two 2s and merges there into a 3. Reaching
		// age 3 logs both analytics events and completes the matching achievement.
		Run("swipe 3 4 up");

		Assert.Equal('3', At(3, 0));
		Assert.Contains("Analytics event: AgeAchieved_3", Output);
		Assert.Contains("Flurry event: AgeAchieved_3", Output);
		Assert.Equal(100.0, Social.Achievements[ConfigurationProperties.GP_ACHIEV_4]);
	}

	[Fact]
	public void Localization_TextsAndTheLanguageChild()
	{
		// The logo keeps only the child for the current language, en, and building titles come
		// from the language manager.
		StartSaved(true);
		Assert.NotNull(Find("MapState/MapUI/Logo/en"));
		Assert.Null(Find("MapState/MapUI/Logo/ru"));
		Run("tap 0");
		Assert.Contains("BuildingMenuB: Title=" + LanguageManager.Instance.GetTextValue("BUILDING_TITLE_0"), Session.Screen());
		Assert.Equal("Cave", LanguageManager.Instance.GetTextValue("BUILDING_TITLE_0"));
	}

	[Fact]
	public void Support_ResponsesInHowToPlayGrantCrystals()
	{
		StartSaved(true);
		NoodleNewsClient.SupportIdentifier = "support-7";
		NoodleNewsClient.SupportResponses[3] = ConfigurationProperties.IAP_CRYSTALS_PACK_1.GetProductId() + "," + ConfigurationProperties.IAP_CRYSTALS_PACK_3.GetProductId();
		NoodleNewsClient.SupportResponses[5] = "unknown.product,";

		// Opening HowToPlay reads the support responses. Known product ids grant their packs, 50
		// for pack 1 plus 165 for pack 3, an unknown id grants nothing, and all responses are
		// removed. The support id shows in the window and in its footer.
		Press("MapUIController", "ShowHowToPlayWindow");

		Assert.Equal(50 + 165, (int)Stats.Crystals);
		Assert.Empty(NoodleNewsClient.SupportResponses);
		Assert.Equal("HowToPlayWindow", TopWindow());
		Assert.Equal("support-7", MapUIController.Instance.m_SupportID.text);
		Assert.Equal("support-7", Text("MapState/MapUI/HowToPlayWindow/SupportIDFooter"));
	}

	[Fact]
	public void UiComponents_OnTheMapTheBoardAndPopUpsThroughThePool()
	{
		// Selecting building 0 starts its pulse and deselecting stops it. At age 3 the water sits
		// idle at speed 0, and cloud 3 is gone while cloud 4 stays, with no children.
		StartSaved(true, ps => ps.AgeId = 3);
		PulseAnimator pulse = Find("MapState/MapBkgContainer/Building0").GetComponent<PulseAnimator>();
		Run("tap 0");
		Assert.True(pulse.m_Play);
		Press("MapStateController", "DeselectCurrentBuilding");
		Assert.False(pulse.m_Play);

		Animator water = Find("MapState/MapBkgContainer/Water").GetComponent<Animator>();
		Assert.Equal("Idle", water.CurrentStateName);
		Assert.Equal(0, water.speed);

		Assert.Null(Find("MapState/MapBkgContainer/Clouds/3"));
		Assert.NotNull(Find("MapState/MapBkgContainer/Clouds/4"));
		Assert.Equal(0, Find("MapState/MapBkgContainer/Clouds/4").transform.childCount);

		// One frame after entering gameplay the HUD shows money 250. The camera's size is 8 scaled
		// by 1920/1080, and the canvas scale follows from the reference width 2042 and the
		// CameraFit scale.
		Stats.AgeId = 0;
		MapUIController.Instance.PlayGame();
		Session.Frames(1.0f / 30);
		Assert.Equal("250", Text("GameState/InGameUI/HUD/Money"));
		Session.Frames(1.0f);
		Camera camera = Camera.main;
		Assert.Equal(8.0f * 1920 / 1080, camera.orthographicSize, 3);
		CanvasScaler scaler = Find("Canvas").GetComponent<CanvasScaler>();
		Assert.Equal(new Vector2(2042, 3880), scaler.referenceResolution);
		Assert.Equal(1080.0f / 2042 / camera.GetComponent<CameraFit>().GetScale(), Find("Canvas").transform.localScale.x, 4);
		Assert.Equal(60, Application.targetFrameRate);
		Assert.Null(Find("Canvas/FPSCounter"));
		Assert.Equal(Vector3.zero, InGameUIController.Instance.m_HUD.transform.localPosition);
		Assert.Equal(Match3.Instance.m_GameFieldGO.transform.localPosition, Find("GameState/GameFieldFrame").transform.localPosition);

		// Money changes count up over frames. One frame after 400 is set, the label lies between
		// the old and new values; after a second it reads 400, with the bar at 0.8.
		Stats.Money = 400;
		Session.Frames(1.0f / 30);
		int shown = int.Parse(Text("GameState/InGameUI/HUD/Money"));
		Assert.InRange(shown, 251, 399);
		Run("wait 1");
		Assert.Equal("400", Text("GameState/InGameUI/HUD/Money"));
		Assert.Equal(0.8f, Find("GameState/InGameUI/HUD/MoneyBar").GetComponent<Image>().fillAmount, 2);

		// A token's background copies the token's colour on the next frame.
		GameObject token = Match3.Instance.m_GameFieldTokensGO.transform.GetChild(0).gameObject;
		token.GetComponent<SpriteRenderer>().color = Color.red;
		Session.Frames(1.0f / 30);
		Assert.Equal(Color.red, token.transform.FindChild("TokenBkg").GetComponent<SpriteRenderer>().color);

		// After 15 seconds the splash is gone, and the shop button shakes with its particle
		// emission at 0.
		Run("wait 15");
		Assert.Null(Find("Canvas/Splash"));
		Assert.Equal("Shake", Find("GameState/InGameUI/HUD/ShopButton").GetComponent<Animator>().CurrentStateName);
		Assert.Equal(0, Find("GameState/InGameUI/HUD/ShopButton").GetComponent<ParticleSystem>().emission.rate.constantMax);

		// Sliding the 1 at (4,4) up to (4,0) joins the three 1s. The pooled pop-ups show culture
		// +8 with a transparent icon and a gift of 25 crystals, and the focus effect appears.
		SetBoard("#111.#", "#....#", "#....#", "#....#", "#ggg1#", "######");
		Run("swipe 4 4 up");

		Transform popUps = Glue.Instance.m_UIPopUps.transform;
		GameObject culture = popUps.FindChild("AddCulturePopUp(Clone)").gameObject;
		Assert.Equal("+8", culture.transform.FindChild("Text").GetComponent<Text>().text);
		Assert.Equal(0, culture.transform.FindChild("Icon").GetComponent<Image>().color.a);
		Assert.Equal("+25", popUps.FindChild("TokenGift(Clone)").FindChild("Text").GetComponent<Text>().text);
		Assert.Equal(25, (int)Stats.Crystals);
		Assert.NotNull(Find("TokenFocusEffect(Clone)"));
	}

	[Fact]
	public void HowToPlay_DragsTurnThePagesAndTheIndicatorFollows()
	{
		// The page indicator moves to the current page's position. A left swipe turns forward and
		// a right one turns back, and swipes past page 3 stay there.
		StartSaved(true);
		Transform window = MapUIController.Instance.m_HowToPlayWindow.transform;
		window.FindChild("Page0").position = new Vector3(1, 2, 0);
		window.FindChild("Page1").position = new Vector3(4, 2, 0);
		Press("MapUIController", "ShowHowToPlayWindow");
		Assert.Contains("page 1 of 3", Session.Screen());
		Assert.Equal(new Vector3(1, 2, 0), window.FindChild("PageIndicator").position);

		Run("swipe 3 3 left");
		Assert.Contains("page 2 of 3", Session.Screen());
		Assert.Equal(new Vector3(4, 2, 0), window.FindChild("PageIndicator").position);

		Run("swipe 3 3 right");
		Assert.Contains("page 1 of 3", Session.Screen());
		for (int i = 0; i < 3; ++i)
			Run("swipe 3 3 left");
		Assert.Contains("page 3 of 3", Session.Screen());
	}

	[Fact]
	public void Configuration_DrivesShapeLimitsAndSpawns()
	{
		// At age 6 with best building age 2, rows 2 and 3 open to the edges and only levels 1 to 3
		// spawn. Eight tokens start on the board, and each resource shows its limit.
		StartSaved(false, ps => { ps.BestBuildingAgeId = 2; ps.AgeId = 6; });

		string shape = "";
		foreach (char c in Board())
			shape += c == '#' || c == '/' ? c : '.';
		Assert.Equal("#....#/#....#/....../....../#....#/######", shape);
		foreach (char c in Board())
			Assert.True(c == '#' || c == '/' || c == '.' || (c >= '1' && c <= '3'), Board());
		Assert.Equal(8, CountTokens());
		Assert.Contains("Energy 150 Max: 170 | Money 250 Max: 1300 | Culture 0 Max: 260 | Science 0 Max: 150", Session.Screen());
	}
}
