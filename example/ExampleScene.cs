/*
 * Creates in code every GameObject that the game's scripts look up by name or path, and every
 * object behind the public fields they read. It adds the project's components to those objects and
 * fills their reference fields, so the scripts can start without an authored scene. Build first
 * makes the scene-wide singletons and a shared canvas, then three state roots, of which only
 * GameState starts active. BuildMap, BuildBoard, BuildGameplayUI and BuildMainMenu then fill those
 * roots. All objects come from Obj, which always makes a new object, or from Path, which reuses
 * children that already exist along a slash-separated path. Two Path calls with a common prefix
 * therefore share the objects in between.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the scene the scripts expect: the objects they find by name or path and the objects
/// behind the public fields they use, as blank placeholders with the project's components on
/// them. Loading it is left to the caller (EngineHost.LoadScene).
/// </summary>
public static class ExampleScene
{
	/// <summary>
	/// Number of ages. It is the count of token prototypes, map buildings and age icons, while the
	/// shop window gets one item more than this.
	/// </summary>
	public const int Ages = 17;
	/// <summary>
	/// Number of tutorial hint objects made under TutorialSystem; all of them start inactive.
	/// </summary>
	public const int Hints = 13;

	/// <summary>Map x of building i inside the map background container.</summary>
	static float BuildingX(int i)
	{
		// Buildings sit 7.5 units apart from a start of 2.09, so building 0 is at 2.09 and
		// building 3 at 2.09 + 22.5 = 24.59. A cloud layer uses the same x as its building, so the
		// two line up.
		return 2.09f + 7.5f * i;
	}

	/// <summary>
	/// Creation order is part of the contract: the existing comments below rely on it to decide
	/// which component reads a press or an Escape first. Keep new objects in their stated place
	/// when adding to this method.
	/// </summary>
	public static void Build()
	{
		GameObject cameraGO = Obj(null, "Main Camera");
		// The camera looks along +z by default, so at z -10 it has everything built at z 0 in
		// front of it.
		cameraGO.transform.position = new Vector3(0, 0, -10);
		Camera camera = cameraGO.AddComponent<Camera>();
		camera.orthographic = true;
		CameraFit cameraFit = cameraGO.AddComponent<CameraFit>();
		cameraFit.m_NarrowScreenSize = 8;
		cameraFit.m_WideScreenSize = 8;
		cameraGO.AddComponent<FPSUnlock>();

		Glue glue = Obj(null, "Glue").AddComponent<Glue>();
		// Before Match3, so a tutorial that ends at a press has ended when the board reads that press.
		TutorialSystem tutorials = Obj(null, "TutorialSystem").AddComponent<TutorialSystem>();
		// ExampleSession.Screen walks this array and prints the name of every hint that is active
		// in the hierarchy, so the names Hint0 to Hint12 show up in its output.
		tutorials.m_Hints = new GameObject[Hints];
		for (int i = 0; i < Hints; ++i)
			tutorials.m_Hints[i] = Obj(tutorials.gameObject, "Hint" + i, false);
		Match3 match3 = Obj(null, "Match3").AddComponent<Match3>();
		MapStateController map = Obj(null, "MapStateController").AddComponent<MapStateController>();
		CommonUIController common = Obj(null, "CommonUIController").AddComponent<CommonUIController>();

		// The pool templates are all inactive children of Pool, so none of them is visible until
		// something activates or copies it.
		Pool pool = Obj(null, "Pool").AddComponent<Pool>();
		pool.m_AddMoneyPopUp = ResourcePopUp(pool.gameObject, "AddMoneyPopUp");
		pool.m_AddCulturePopUp = ResourcePopUp(pool.gameObject, "AddCulturePopUp");
		pool.m_AddSciencePopUp = ResourcePopUp(pool.gameObject, "AddSciencePopUp");
		pool.m_TokenGift = Obj(pool.gameObject, "TokenGift", false);
		// The gift gets a Text child named "Text" through Path.
		Label(pool.m_TokenGift, "Text");
		pool.m_TokenFocusEffect = Obj(pool.gameObject, "TokenFocusEffect", false);

		GameObject audio = Obj(null, "Audio");
		Audio(audio, "Sound", AudioVolumeController.Type.T_SOUND);
		Audio(audio, "Music", AudioVolumeController.Type.T_MUSIC);

		// The canvas shared by both states: common windows and the transition screen.
		GameObject canvas = Obj(null, "Canvas");
		canvas.AddComponent<CanvasScaler>();
		// UIScaler gets the CanvasScalerExt on the same canvas and the camera's CameraFit, so it
		// can work from both.
		UIScaler uiScaler = canvas.AddComponent<UIScaler>();
		uiScaler.m_CanvasScalerExt = canvas.AddComponent<CanvasScalerExt>();
		uiScaler.m_CameraFit = cameraFit;
		// The same TransitionScreen is handed to AppStateController further down.
		TransitionScreen transition = Obj(canvas, "TransitionScreen").AddComponent<TransitionScreen>();
		GameObject fps = Obj(canvas, "FPSCounter");
		fps.AddComponent<Text>();
		fps.AddComponent<FPSCounter>();
		Obj(canvas, "Splash").AddComponent<AutoDestroyer>().m_LifeTime = 2;

		common.m_CrystalsShopWindow = Obj(canvas, "CrystalsShopWindow", false);
		// Items are numbered 1 to 6. The first Path call creates CrystalsPanel/ScrollView/Items,
		// and items 2 to 6 reuse it.
		for (int i = 1; i <= 6; ++i)
		{
			GameObject item = Path(common.m_CrystalsShopWindow, "CrystalsPanel/ScrollView/Items/Item " + i);
			Label(item, "CrystalsCountValue");
			// BuyButton must exist before the label below, which then adds its Text one level
			// under the button. ExampleSession reads button labels from a child named "Text".
			Path(item, "BuyButton").AddComponent<Button>();
			Label(item, "BuyButton/Text");
		}
		common.m_WIPWindow = Obj(canvas, "WIPWindow", false);
		common.m_NotEnoughCrystalsWindow = Obj(canvas, "NotEnoughCrystalsWindow", false);
		common.m_PurchaseFailureWindow = Obj(canvas, "PurchaseFailureWindow", false);
		Label(common.m_PurchaseFailureWindow, "Description");

		AppStateController app = Obj(null, "AppStateController").AddComponent<AppStateController>();
		app.m_TransitionScreen = transition;

		// Only GameState starts active. MapState and MainMenu are built inactive, and Glue is
		// given all three roots to switch between.
		GameObject gameState = Obj(null, "GameState");
		GameObject mapState = Obj(null, "MapState", false);
		GameObject mainMenuState = Obj(null, "MainMenu", false);
		glue.m_GameStateObject = gameState;
		glue.m_MapStateObject = mapState;
		glue.m_MainMenuStateObject = mainMenuState;

		// The map's objects come first: an Escape that leaves the board for the map is then not
		// read again by the map in the same frame.
		BuildMap(mapState, map, glue);
		BuildBoard(gameState, match3, glue);
		BuildGameplayUI(gameState, glue);
		BuildMainMenu(mainMenuState);
	}

	static void BuildBoard(GameObject gameState, Match3 match3, Glue glue)
	{
		// Token prototypes Token0 to Token16 share one TokenPrototypes parent, created by the
		// first Path call. ExampleSession.Level reads the level back from the digits after "Token"
		// in a token's name.
		for (int level = 0; level < Ages; ++level)
		{
			GameObject token = Path(gameState, "TokenPrototypes/Token" + level);
			token.AddComponent<SpriteRenderer>();
			GameObject bkg = Obj(token, "TokenBkg");
			bkg.AddComponent<SpriteRenderer>();
			bkg.AddComponent<ParentColorGetter>();
		}

		match3.m_GameFieldGO = Obj(gameState, "GameField");
		// One tile per cell, named Tile_{column}_{row}. ExampleSession.BoardScreen finds tiles by
		// this exact name and prints an inactive tile as '#', so the format must match there.
		for (int j = 0; j < GameField.Height; ++j)
			for (int i = 0; i < GameField.Width; ++i)
				Obj(match3.m_GameFieldGO, string.Format("Tile_{0}_{1}", i, j));
		match3.m_GameFieldTokensGO = Obj(gameState, "Tokens");
		match3.m_GameFieldOriginPosition = Obj(gameState, "GameFieldOrigin").transform;
		// The board origin sits 1.5 units above the world centre.
		match3.m_GameFieldOriginPosition.position = new Vector3(0, 1.5f, 0);
		Obj(gameState, "GameFieldFrame").AddComponent<TransformGetter>().m_ReferencedObject = match3.m_GameFieldGO;

		// The warehouse sits below the board. ExampleSession.Drop starts its drag at this
		// position, so the collider is centred where that press lands.
		glue.m_Warehouse = Obj(gameState, "Warehouse");
		glue.m_Warehouse.transform.position = new Vector3(0, -8.5f, 0);
		glue.m_Warehouse.AddComponent<BoxCollider2D>().size = new Vector2(2.38f, 2.38f);
		// ExampleSession.Reserve reports the first active child of the warehouse and names this
		// one "UFO"; it starts inactive, so it is not reported.
		Obj(glue.m_Warehouse, "Ufo", false);

		// The destroyer animation starts inactive with one child, UFOScene.
		glue.m_TokenDestroyerAnimation = Obj(gameState, "TokenDestroyerAnimation", false);
		Obj(glue.m_TokenDestroyerAnimation, "UFOScene");
	}

	static void BuildGameplayUI(GameObject gameState, Glue glue)
	{
		// The gameplay HUD and windows all hang under InGameUI inside GameState, so they are
		// hidden together with the board.
		GameObject ui = Obj(gameState, "InGameUI");
		InGameUIController c = ui.AddComponent<InGameUIController>();

		c.m_HUD = Obj(ui, "HUD");
		c.m_HUD.AddComponent<SafeAreaAnchor>();
		// Counters carry both a Text and an InertIntLabel, while BestScores gets only a Text, so
		// its field holds the object rather than a label.
		c.m_ScoresObject = IntLabel(c.m_HUD, "Scores");
		c.m_BestScoresObject = Label(c.m_HUD, "BestScores").gameObject;
		c.m_EnergyObject = IntLabel(c.m_HUD, "Energy");
		c.m_EnergyProgressBarObject = Bar(c.m_HUD, "EnergyBar");
		c.m_EnergyGlobalLimitText = Label(c.m_HUD, "EnergyMax");
		c.m_MoneyObject = IntLabel(c.m_HUD, "Money");
		c.m_MoneyProgressBarObject = Bar(c.m_HUD, "MoneyBar");
		c.m_MoneyGlobalLimitText = Label(c.m_HUD, "MoneyMax");
		c.m_CultureObject = IntLabel(c.m_HUD, "Culture");
		c.m_CultureProgressBarObject = Bar(c.m_HUD, "CultureBar");
		c.m_CultureGlobalLimitText = Label(c.m_HUD, "CultureMax");
		c.m_ScienceObject = IntLabel(c.m_HUD, "Science");
		c.m_ScienceProgressBarObject = Bar(c.m_HUD, "ScienceBar");
		c.m_ScienceGlobalLimitText = Label(c.m_HUD, "ScienceMax");
		c.m_CrystalsObject = IntLabel(c.m_HUD, "Crystals");

		GameObject shopButton = Obj(c.m_HUD, "ShopButton");
		ShopButton shop = shopButton.AddComponent<ShopButton>();
		// The shop button's particle system and animator sit on the button object itself, while
		// the light rays are a separate inactive child held by Glue.
		shop.m_FX = shopButton.AddComponent<ParticleSystem>();
		shop.m_ButtonAnimator = shopButton.AddComponent<Animator>();
		glue.m_ShopButtonLightRays = Obj(shopButton, "LightRays", false);

		c.m_RadialMenu = Obj(c.m_HUD, "RadialMenu");
		c.m_RadialMenu.AddComponent<Animator>();
		// The radial menu has an Animator. ExampleSession reports it as open only when that
		// animator's current state name is "RadialMenu".
		RadialMenu radial = c.m_RadialMenu.AddComponent<RadialMenu>();
		radial.m_SoundOnButton = Obj(c.m_RadialMenu, "SoundOn");
		radial.m_SoundOffButton = Obj(c.m_RadialMenu, "SoundOff");
		radial.m_MusicOnButton = Obj(c.m_RadialMenu, "MusicOn");
		radial.m_MusicOffButton = Obj(c.m_RadialMenu, "MusicOff");

		glue.m_UIPopUps = Obj(ui, "PopUps");

		c.m_ShopWindow = Obj(ui, "ShopWindow", false);
		// The icon objects get Image components and a name only; no field refers to them.
		foreach (string icon in new string[] { "_ScienceIcon", "_CultureIcon", "_MoneyIcon", "_VideoIcon" })
			Obj(c.m_ShopWindow, icon).AddComponent<Image>();
		Path(c.m_ShopWindow, "ObjectsPanel/Scrollbar").AddComponent<Scrollbar>();
		// The loop runs Ages + 1 times. Pass 0 builds "Item 1000", and passes 1 to 17 build "Item
		// 1" to "Item 17". All items share ObjectsPanel/ScrollView/Items, created on the first
		// pass.
		for (int i = 0; i <= Ages; ++i)
		{
			GameObject item = Path(c.m_ShopWindow, "ObjectsPanel/ScrollView/Items/Item " + (i == 0 ? 1000 : i));
			Obj(item, "Icon").AddComponent<Image>();
			Path(item, "BuyButton").AddComponent<Button>();
			// BuyButton already exists from the line above, so only its Text child is new;
			// MoneyIcon is then added beside that Text.
			Label(item, "BuyButton/Text");
			Path(item, "BuyButton/MoneyIcon").AddComponent<Image>();
			Obj(item, "SurpriseIcon");
		}

		c.m_ResultsWindow = Obj(ui, "ResultsWindow", false);
		c.m_ResultsWindowBestScoresValue = Label(c.m_ResultsWindow, "BestScoresValue").gameObject;
		c.m_ResultsWindowScoresValue = Label(c.m_ResultsWindow, "ScoresValue").gameObject;
		// The results window's icon field holds the holder made by AgeIcons, with one child per
		// age.
		c.m_ResultsWindowIcon = AgeIcons(c.m_ResultsWindow);

		c.m_WIPWindow = Obj(ui, "WIPWindow", false);
		c.m_ConfirmRestartWindow = Obj(ui, "ConfirmRestartWindow", false);
		c.m_RateGameWindow = Obj(ui, "RateGameWindow", false);

		c.m_NewAgeAchievedWindow = Obj(ui, "NewAgeAchievedWindow", false);
		c.m_NewAgeAchievedWindowIcon = AgeIcons(c.m_NewAgeAchievedWindow);
		c.m_NewAgeAchievedWindowCharacterTitle = Label(c.m_NewAgeAchievedWindow, "CharacterTitle");
		c.m_NewAgeAchievedWindowCharacterDesc = Label(c.m_NewAgeAchievedWindow, "CharacterDesc");

		c.m_OutOfEnergyWindow = Obj(ui, "OutOfEnergyWindow", false);
		c.m_OutOfEnergyWindowCrystalsAmount0 = Label(c.m_OutOfEnergyWindow, "EnergyForCrystals");
		c.m_OutOfEnergyWindowCrystalsAmount1 = Label(c.m_OutOfEnergyWindow, "EnergyForAd");
		c.m_OutOfEnergyWindowRefillPrice = Label(c.m_OutOfEnergyWindow, "RefillPrice");
		// The text colour used when crystals are short is red.
		c.m_OutOfEnergyWindowNotEnoughCrystalsColor = Color.red;
		c.m_OutOfEnergyWindowRefillByAdButton = Obj(c.m_OutOfEnergyWindow, "WatchAdButton").AddComponent<Button>();
		// The icon is a child of the watch-ad button, found through the Button's own GameObject.
		c.m_OutOfEnergyWindowRefillByAdButtonIcon = Obj(c.m_OutOfEnergyWindowRefillByAdButton.gameObject, "Icon").AddComponent<Image>();

		c.m_ComboPopup = Obj(ui, "ComboPopup", false);
		// The three combo captions are active children inside the inactive pop-up, so they only
		// show once the pop-up is activated.
		c.m_ComboPopupCaptionGood = Obj(c.m_ComboPopup, "Good");
		c.m_ComboPopupCaptionExcellent = Obj(c.m_ComboPopup, "Excellent");
		c.m_ComboPopupCaptionSuper = Obj(c.m_ComboPopup, "Super");
		c.m_ComboEnergyReward = Obj(c.m_ComboPopup, "EnergyReward");
		c.m_ComboEnergyRewardText = Label(c.m_ComboEnergyReward, "Text");
	}

	static void BuildMap(GameObject mapState, MapStateController map, Glue glue)
	{
		// Buildings, cloud layers and water all share MapBkgContainer. ExampleSession prints this
		// container's local x as the map position, so moving it scrolls everything on the map.
		glue.m_MapBkgContainer = Obj(mapState, "MapBkgContainer");
		map.m_CloudLayers = Obj(glue.m_MapBkgContainer, "Clouds");
		// The loop builds 17 buildings (0 to 16) but only 16 cloud layers, named "1" to "16",
		// because age 0 gets none.
		for (int i = 0; i < Ages; ++i)
		{
			GameObject building = Obj(glue.m_MapBkgContainer, "Building" + i);
			building.transform.localPosition = new Vector3(BuildingX(i), 0, 0);
			building.AddComponent<SpriteRenderer>();
			// A 4-by-4 collider on each building gives a press at the building's position
			// something to hit.
			building.AddComponent<BoxCollider2D>().size = new Vector2(4, 4);
			building.AddComponent<PulseAnimator>();
			// List order is the building index, so list entry i is the object at BuildingX(i).
			map.m_BuildingsGameObjects.Add(building);

			// A layer hides the building of its age until that age is reached.
			if (i > 0)
			{
				// Each cloud layer is named by its age number and placed at the same x as the
				// building it covers.
				GameObject clouds = Obj(map.m_CloudLayers, i.ToString());
				clouds.transform.localPosition = new Vector3(BuildingX(i), 0, 0);
				clouds.AddComponent<CloudAreaGenerator>();
			}
		}
		GameObject water = Obj(glue.m_MapBkgContainer, "Water");
		water.AddComponent<Animator>();
		water.AddComponent<AnimatorHelper>();

		GameObject ui = Obj(mapState, "MapUI");
		MapUIController c = ui.AddComponent<MapUIController>();
		GameObject logo = Obj(ui, "Logo");
		Obj(logo, "en");
		Obj(logo, "ru");
		// LocalizedObject is added after its "en" and "ru" children already exist.
		logo.AddComponent<LocalizedObject>();

		// The map HUD uses the same label kinds as the gameplay HUD (InertIntLabel counters, plain
		// Text maxima, InertProgressBar bars), but hangs them directly under MapUI.
		c.m_MoneyValue = IntLabel(ui, "Money");
		c.m_MoneyMaxValue = Label(ui, "MoneyMax");
		c.m_MoneyProgressBar = Bar(ui, "MoneyBar");
		c.m_CultureValue = IntLabel(ui, "Culture");
		c.m_CultureMaxValue = Label(ui, "CultureMax");
		c.m_CultureProgressBar = Bar(ui, "CultureBar");
		c.m_ScienceValue = IntLabel(ui, "Science");
		c.m_ScienceMaxValue = Label(ui, "ScienceMax");
		c.m_ScienceProgressBar = Bar(ui, "ScienceBar");
		c.m_CrystalsValue = IntLabel(ui, "Crystals");

		c.m_BuildingMenuTypeA = Obj(ui, "BuildingMenuA", false);
		c.m_BuildingMenuTypeATitle = Label(c.m_BuildingMenuTypeA, "Title");
		c.m_BuildingMenuTypeB = Obj(ui, "BuildingMenuB", false);
		c.m_BuildingMenuTypeBTitle = Label(c.m_BuildingMenuTypeB, "Title");
		c.m_BuildingMenuTypeBCollectButtonMoney = Obj(c.m_BuildingMenuTypeB, "CollectMoney");
		c.m_BuildingMenuTypeBCollectButtonCulture = Obj(c.m_BuildingMenuTypeB, "CollectCulture");
		c.m_BuildingMenuTypeBCollectButtonScience = Obj(c.m_BuildingMenuTypeB, "CollectScience");
		// The three collect buttons are stored as plain objects, so their Button components are
		// added afterwards in one loop.
		foreach (GameObject collect in new GameObject[] { c.m_BuildingMenuTypeBCollectButtonMoney, c.m_BuildingMenuTypeBCollectButtonCulture, c.m_BuildingMenuTypeBCollectButtonScience })
			collect.AddComponent<Button>();
		c.m_BuildingMenuTypeBBoostButton = Obj(c.m_BuildingMenuTypeB, "BoostButton").AddComponent<Button>();
		c.m_BuildingMenuTypeBCrystalsIcon = Obj(c.m_BuildingMenuTypeB, "CrystalsIcon");
		// Of the four building menus, only B gets collect, boost and crystal parts; A and C get a
		// title only, and D gets a title and a crystal count.
		c.m_BuildingMenuTypeBCrystalsCountText = Label(c.m_BuildingMenuTypeB, "CrystalsCount");
		c.m_BuildingMenuTypeC = Obj(ui, "BuildingMenuC", false);
		c.m_BuildingMenuTypeCTitle = Label(c.m_BuildingMenuTypeC, "Title");
		c.m_BuildingMenuTypeD = Obj(ui, "BuildingMenuD", false);
		c.m_BuildingMenuTypeDTitle = Label(c.m_BuildingMenuTypeD, "Title");
		c.m_BuildingMenuTypeDCrystalsCountText = Label(c.m_BuildingMenuTypeD, "CrystalsCount");

		c.m_BuildingInfoWindow = Obj(ui, "BuildingInfoWindow", false);
		c.m_BuildingInfoWindowTitle = Label(c.m_BuildingInfoWindow, "Title");
		c.m_BuildingInfoWindowProduction = Label(c.m_BuildingInfoWindow, "Production");
		c.m_BuildingInfoWindowCapacityText = Label(c.m_BuildingInfoWindow, "Capacity");
		c.m_BuildingInfoWindowProductionRateText = Label(c.m_BuildingInfoWindow, "ProductionRate");
		c.m_BuildingInfoWindowProductionRateBoostGroup = Obj(c.m_BuildingInfoWindow, "Boost");
		c.m_BuildingInfoWindowProductionRateBoost = Label(c.m_BuildingInfoWindowProductionRateBoostGroup, "Rate");
		// The boost rate and remaining time are labels inside the Boost group, so hiding that
		// group hides both.
		c.m_BuildingInfoWindowProductionRateBoostElapsedTime = Label(c.m_BuildingInfoWindowProductionRateBoostGroup, "RemainingTime");

		c.m_BuildingConstructWindow = Obj(ui, "BuildingConstructWindow", false);
		c.m_BuildingConstructWindowTitle = Label(c.m_BuildingConstructWindow, "Title");
		c.m_BuildingConstructWindowCapacityText = Label(c.m_BuildingConstructWindow, "Capacity");
		c.m_BuildingConstructWindowProductionRateText = Label(c.m_BuildingConstructWindow, "ProductionRate");
		c.m_BuildingConstructWindowMoneyText = Label(c.m_BuildingConstructWindow, "PriceMoney");
		c.m_BuildingConstructWindowCultureText = Label(c.m_BuildingConstructWindow, "PriceCulture");
		c.m_BuildingConstructWindowScienceText = Label(c.m_BuildingConstructWindow, "PriceScience");
		c.m_BuildingConstructWindowBuildTimeText = Label(c.m_BuildingConstructWindow, "BuildTime");
		c.m_NotEnoughResourceTextColor = Color.red;

		c.m_BuildingConstructForCrystalsWindow = Obj(ui, "BuildingConstructForCrystalsWindow", false);
		c.m_BuildingConstructForCrystalsWindowIcons = AgeIcons(c.m_BuildingConstructForCrystalsWindow);
		c.m_BuildingConstructForCrystalsWindowCrystalsCount = Label(c.m_BuildingConstructForCrystalsWindow, "CrystalsCount");
		c.m_BuildingCompleteWindow = Obj(ui, "BuildingCompleteWindow", false);
		c.m_BuildingCompleteWindowCrystalsCount = Label(c.m_BuildingCompleteWindow, "CrystalsCount");
		c.m_BuildingBoostWindow = Obj(ui, "BuildingBoostWindow", false);
		c.m_BuildingBoostWindowCrystalsCount = Label(c.m_BuildingBoostWindow, "CrystalsCount");
		c.m_BuildingUpgradeWindow = Obj(ui, "BuildingUpgradeWindow", false);
		// These labels are created by name only; no controller field refers to them.
		foreach (string value in new string[] { "_CapacityValue", "_ProductionRateValue", "_CultureValue", "_ScienceValue", "_MoneyValue", "_UpgradeTime" })
			Label(c.m_BuildingUpgradeWindow, value);

		c.m_MoneyLimitReachedPopup = Obj(ui, "MoneyLimitReachedPopup", false);
		c.m_CultureLimitReachedPopup = Obj(ui, "CultureLimitReachedPopup", false);
		c.m_ScienceLimitReachedPopup = Obj(ui, "ScienceLimitReachedPopup", false);

		c.m_OptionsWindow = Obj(ui, "OptionsWindow", false);
		// Toggle registers the controller's own method as a click listener, so a click on either
		// options button reaches this MapUIController.
		c.m_OptionsWindowSoundButton = Toggle(c.m_OptionsWindow, "SoundButton", c.ToggleSound);
		c.m_OptionsWindowMusicButton = Toggle(c.m_OptionsWindow, "MusicButton", c.ToggleMusic);
		c.m_QuitWindow = Obj(ui, "QuitWindow", false);
		// SupportID lives inside the how-to-play window. The footer's TextGetter is given that
		// label as its source.
		c.m_HowToPlayWindow = HowToPlayWindow(ui);
		c.m_SupportID = Label(c.m_HowToPlayWindow, "SupportID");
		Label(c.m_HowToPlayWindow, "SupportIDFooter").gameObject.AddComponent<TextGetter>().m_SourceText = c.m_SupportID;
		// The test-suite button starts inactive.
		c.m_HZShowMediationTestSuite = Obj(ui, "MediationTestSuiteButton", false);
	}

	/// <summary>
	/// The main menu repeats the map UI's options, quit and how-to-play layout under its own
	/// MainMenuUIController, so the two controllers never share window objects.
	/// </summary>
	static void BuildMainMenu(GameObject mainMenuState)
	{
		GameObject ui = Obj(mainMenuState, "MainMenuUI");
		MainMenuUIController c = ui.AddComponent<MainMenuUIController>();
		c.m_PlayButton = Obj(ui, "PlayButton");
		c.m_RestartButton = Obj(ui, "RestartButton");
		c.m_ContinueButton = Obj(ui, "ContinueButton");
		c.m_OptionsWindow = Obj(ui, "OptionsWindow", false);
		c.m_OptionsWindowSoundButton = Toggle(c.m_OptionsWindow, "SoundButton", c.ToggleSound);
		c.m_OptionsWindowMusicButton = Toggle(c.m_OptionsWindow, "MusicButton", c.ToggleMusic);
		c.m_QuitWindow = Obj(ui, "QuitWindow", false);
		c.m_HowToPlayWindow = HowToPlayWindow(ui);
	}

	/// <summary>An options on/off button; its click also does what the scene wires to it.</summary>
	static GameObject Toggle(GameObject window, string name, UnityAction onClick)
	{
		// Button comes before ToggleButton on the same object. The listener is added once here, at
		// build time.
		GameObject button = Obj(window, name);
		button.AddComponent<Button>().onClick.AddListener(onClick);
		button.AddComponent<ToggleButton>();
		// The On and Off children are both created active.
		Obj(button, "On");
		Obj(button, "Off");
		return button;
	}

	/// <summary>
	/// Three pages sit side by side, one screen width apart: at a width of 1080 they land at x 0,
	/// 1080 and 2160. ExampleSession reports "page N of M" from ScrollRectSnap, with M taken from
	/// Content's child count.
	/// </summary>
	static GameObject HowToPlayWindow(GameObject ui)
	{
		GameObject window = Obj(ui, "HowToPlayWindow", false);
		GameObject scrollView = Obj(window, "ScrollView");
		GameObject content = Obj(scrollView, "Content");
		for (int i = 0; i < 3; ++i)
			Obj(content, "Page " + (i + 1)).transform.localPosition = new Vector3(i * Screen.width, 0, 0);
		scrollView.AddComponent<ScrollRectSnap>().m_Content = content.transform;
		ScrollViewPageIndicator indicator = Obj(window, "PageIndicator").AddComponent<ScrollViewPageIndicator>();
		indicator.m_ScrollRect = scrollView;
		indicator.m_PageIndicators = new GameObject[3];
		// The indicators are direct children of the window, named Page0 to Page2 without a space.
		// That keeps them apart from the pages, "Page 1" to "Page 3", under Content.
		for (int i = 0; i < indicator.m_PageIndicators.Length; ++i)
			indicator.m_PageIndicators[i] = Obj(window, "Page" + i);
		return window;
	}

	/// <summary>A pooled "+N" pop-up with its icon and text.</summary>
	static GameObject ResourcePopUp(GameObject parent, string name)
	{
		// The pop-up starts inactive; it has an Image icon child and a Text child, both named as
		// AddResourcePopUp's object carries them.
		GameObject popUp = Obj(parent, name, false);
		popUp.AddComponent<AddResourcePopUp>();
		Obj(popUp, "Icon").AddComponent<Image>();
		Label(popUp, "Text");
		return popUp;
	}

	/// <summary>An icon holder with one child per age, named by the age number.</summary>
	static GameObject AgeIcons(GameObject window)
	{
		// Children are named "0" to "16", one per age, and all start active.
		GameObject icons = Obj(window, "Icons");
		for (int i = 0; i < Ages; ++i)
			Obj(icons, i.ToString());
		return icons;
	}

	static void Audio(GameObject parent, string name, AudioVolumeController.Type type)
	{
		GameObject go = Obj(parent, name);
		go.AddComponent<AudioSource>();
		// Sound and music each get their own AudioSource, told apart only by the
		// AudioVolumeController type.
		go.AddComponent<AudioVolumeController>().m_Type = type;
	}

	static InertIntLabel IntLabel(GameObject parent, string name)
	{
		// The InertIntLabel lands on the same object as the Text, so ExampleSession can read the
		// shown value with GetComponent<Text>.
		return Label(parent, name).gameObject.AddComponent<InertIntLabel>();
	}

	static InertProgressBar Bar(GameObject parent, string name)
	{
		// A progress bar is an Image plus InertProgressBar on one new object.
		GameObject go = Obj(parent, name);
		go.AddComponent<Image>();
		return go.AddComponent<InertProgressBar>();
	}

	/// <summary>
	/// The path may be nested, as in "BuyButton/Text"; any missing objects on the way are created
	/// first, and the Text goes on the last one.
	/// </summary>
	static Text Label(GameObject parent, string path)
	{
		return Path(parent, path).AddComponent<Text>();
	}

	/// <summary>
	/// SetParent with worldPositionStays false keeps the new object's local position at zero under
	/// its parent. A sibling with the same name is never reused; only Path does that.
	/// </summary>
	static GameObject Obj(GameObject parent, string name, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent.transform, false);
		// The object is deactivated only after parenting, so an inactive object always has its
		// parent already.
		if (!active)
			go.SetActive(false);
		return go;
	}

	/// <summary>The object at a path under root, made with the missing parts on the way.</summary>
	static GameObject Path(GameObject root, string path)
	{
		// Each segment is looked up among the current object's children and created only if it is
		// absent. For example, "BuyButton/Text" under an item finds the BuyButton made earlier and
		// creates only Text. A path with no slash is a single find-or-create.
		GameObject go = root;
		foreach (string name in path.Split('/'))
		{
			Transform child = go.transform.FindChild(name);
			go = child != null ? child.gameObject : Obj(go, name);
		}
		return go;
	}
}
