/*
 * Tests the game's interface rules with xUnit on the GameTest base: the modal window stack,
 * tutorial gating, the characters and crystals shops, interstitial ad conditions, and the map's
 * scrolling, resource limits and crystal-paid building actions. Each test either writes or starts
 * a save or sets singletons directly. It then drives presses, scripted commands, mouse input or
 * frames, and asserts on scene objects, stats, the top window and logged output. Drag supplies a
 * stepped mouse swipe for the map tests.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>Windows, tutorials, the shops, ads and the map's controls.</summary>
public class UiRulesTests : GameTest
{
	/// <summary>
	/// Path prefix for the characters shop rows; each row is reached by appending "Item N".
	/// </summary>
	const string ShopItems = "GameState/InGameUI/ShopWindow/ObjectsPanel/ScrollView/Items/";

	[Fact]
	public void WindowManager_TheLastShownIsOnTop()
	{
		GameObject a = new GameObject("A");
		GameObject b = new GameObject("B");
		WindowManager windows = WindowManager.Instance;
		Assert.Null(windows.GetActiveModalWindow());

		// Showing a second window puts it on top of the stack, so the active window is always the
		// last one shown.
		windows.OnModalWindowShow(a, true);
		windows.OnModalWindowShow(b, true);
		Assert.Same(b, windows.GetActiveModalWindow().m_Window);
		// Showing a window that is already stacked again moves it to the top with the new flag
		// rather than adding a second entry.
		windows.OnModalWindowShow(a, false);
		Assert.Same(a, windows.GetActiveModalWindow().m_Window);
		Assert.False(windows.GetActiveModalWindow().m_Flag);
		windows.OnModalWindowHide(a);
		// A second hide of the same window leaves b on top, so hiding a window that is not stacked
		// changes nothing.
		windows.OnModalWindowHide(a);
		Assert.Same(b, windows.GetActiveModalWindow().m_Window);
		windows.OnModalWindowHide(b);
		Assert.Null(windows.GetActiveModalWindow());
	}

	[Fact]
	public void Tutorials_OneAtATimeEachOnceAndOnlyTheActiveFinishes()
	{
		PlayerStats.Data data = new PlayerStats.Data();
		data.m_Version = SaveVersion;
		data.m_GamePlayPrimaryTutorialFinished = true;
		// Thirteen tutorial slots match the thirteen hints; slot 5 is already processed, so it
		// must refuse to start.
		data.m_TutorialsData = new PlayerStats.TutorialData[13];
		data.m_TutorialsData[5].m_Processed = true;
		WriteSave(data);
		TutorialSystem t = new GameObject("TutorialSystem").AddComponent<TutorialSystem>();
		t.m_Hints = new GameObject[13];
		for (int i = 0; i < t.m_Hints.Length; ++i)
		{
			t.m_Hints[i] = new GameObject("Hint" + i);
			t.m_Hints[i].SetActive(false);
		}
		EngineHost.LoadScene();

		Assert.False(t.StartTutorial(5));
		Assert.True(t.StartTutorial(4));
		Assert.True(t.m_Hints[4].activeSelf);
		// While tutorial 4 is active, no other tutorial may start and only the active one may
		// finish; a finished tutorial never starts again.
		Assert.False(t.StartTutorial(9));
		Assert.False(t.FinishTutorial(9));
		Assert.True(t.FinishTutorial(4));
		Assert.False(t.m_Hints[4].activeSelf);
		Assert.Contains("Analytics event: TutorialFinished_4", Output);
		Assert.False(t.StartTutorial(4));

		// Tutorial 2 is held back until GamePlayTutorialFinished is set; once started, one mouse
		// press and a frame end it.
		Assert.False(t.StartTutorial(2));
		PlayerStats.Instance.GamePlayTutorialFinished = true;
		Assert.True(t.StartTutorial(2));
		EngineHost.MouseDown(Vector3.zero);
		EngineHost.Frame(0.1f);
		Assert.Equal(-1, t.GetActiveTutorialIdx());

		// Tutorial 6 survives the map being activated but ends when gameplay is activated.
		Assert.True(t.StartTutorial(6));
		GameEventDispatcher.Instance.MapActivated();
		Assert.Equal(6, t.GetActiveTutorialIdx());
		GameEventDispatcher.Instance.GameplayActivated();
		Assert.Equal(-1, t.GetActiveTutorialIdx());
	}

	[Fact]
	public void CharactersShop_ItemsFollowAgesResourcesAndTheBoard()
	{
		// With 60 money, item 1 at 50 is buyable and item 2 at 80 is not.
		StartSaved(false, ps => { ps.Money = 60; ps.AgeId = 1; });
		SetBoard("#2...#", "#....#", "#....#", "#....#", "#....#", "######");
		Press("InGameUIController", "OpenCharactersShop");

		Func<int, string, GameObject> part = (item, name) => Find(ShopItems + "Item " + item).transform.FindChild(name).gameObject;
		Assert.True(part(1, "BuyButton").GetComponent<Button>().interactable);
		Assert.Equal("50", part(1, "BuyButton/Text").GetComponent<Text>().text);
		Assert.False(part(2, "BuyButton").GetComponent<Button>().interactable);
		Assert.Equal("80", part(2, "BuyButton/Text").GetComponent<Text>().text);
		// Item 3 shows as a surprise, with its icon hidden and its buy button still present; item
		// 4 has no buy button.
		Assert.True(part(3, "BuyButton").activeSelf);
		Assert.False(part(3, "Icon").activeSelf);
		Assert.True(part(3, "SurpriseIcon").activeSelf);
		Assert.False(part(4, "BuyButton").activeSelf);
		Assert.False(part(1000, "BuyButton").GetComponent<Button>().interactable);
		Press("InGameUIController", "CloseCharactersShop");

		// Destroying the board token at (1, 0) means the shop no longer opens, so no window is on
		// top afterwards.
		Match3.Instance.GameFieldLogic.DestroyTokenAsync(1, 0);
		Press("InGameUIController", "OpenCharactersShop");
		Assert.Null(TopWindow());
	}

	[Fact]
	public void Store_AnApprovedPurchaseAddsThePack()
	{
		StartSaved(true);
		// Approving the next purchase in advance lets the click complete the store flow.
		UnityPurchasing.ApproveNextPurchase();
		Press("CommonUIController", "ShowCrystalsShopWindow");
		Run("click Canvas/CrystalsShopWindow/CrystalsPanel/ScrollView/Items/Item 2/BuyButton");

		// Buying pack 2 brings the crystals to 105, closes the window and logs the pack's
		// analytics event.
		Assert.Equal(105, (int)Stats.Crystals);
		Assert.Null(TopWindow());
		Assert.Contains("Analytics event: CrystalsPackBought_2", Output);
	}

	[Theory]
	[InlineData(4, 1000, false, null)]
	[InlineData(1, 0, true, "NoodleNews: creative shown")]
	public void Interstitial_NotUpToTheFourthGameButForAPushCampaign(int games, int secondsAgo, bool push, string shown)
	{
		new GameObject("Any").AddComponent<ScrollRectSnap>();
		PlayerStats.Instance.GameNum = games;
		PlayerStats.Instance.InterstitialAdLastShowTimeStamp = UnbiasedTime.Instance.Now() - TimeSpan.FromSeconds(secondsAgo);
		NoodleNewsClient.PushCampaignAvailable = push;

		AdManager.Instance.ShowInterstitialAd();

		// A null expectation means the ad must log that its conditions are not met. With 4 games
		// and the last ad 1000 s ago it is refused, while 1 game with a push campaign still shows.
		Assert.Contains(shown ?? "Conditions are not met", Output);
	}

	/// <summary>
	/// Presses at (540, 960), moves in three equal steps with a frame after each, then releases at
	/// the full offset; dx = -300 passes through -100, -200 and -300.
	/// </summary>
	void Drag(float dx)
	{
		Vector3 from = new Vector3(540, 960, 0);
		EngineHost.MouseDown(from);
		EngineHost.Frame(ExampleSession.Step);
		for (int k = 1; k <= 3; ++k)
		{
			EngineHost.MouseMove(from + new Vector3(dx * k / 3, 0, 0));
			EngineHost.Frame(ExampleSession.Step);
		}
		EngineHost.MouseUp(from + new Vector3(dx, 0, 0));
		EngineHost.Frame(ExampleSession.Step);
	}

	[Fact]
	public void Map_ScrollsWithInertiaAndSpringsBackInsideItsEnds()
	{
		StartSaved(true);
		Transform map = Glue.Instance.m_MapBkgContainer.transform;

		Drag(-300);
		float released = map.localPosition.x;
		// After release, the map must be left of -4.4 and keep drifting at least 2 further within
		// half a second.
		Assert.True(released < -4.4f, released.ToString());
		Session.Frames(0.5f);
		Assert.True(map.localPosition.x < released - 2, map.localPosition.x.ToString());

		// Placed past its end at 3.0, the map springs back to between 1.7 and 1.9 within 3
		// seconds, and no building is selected.
		map.localPosition = new Vector3(3.0f, 0, 0);
		Session.Frames(3);
		Assert.InRange(map.localPosition.x, 1.7f, 1.9f);
		Assert.Equal(-1, MapStateController.Instance.GetCurrentBuildingId());
	}

	[Fact]
	public void Map_CollectingPastTheLimitShowsItsPopup()
	{
		// Starting at 499 money, collecting from building 0 stops at the 500 limit. At least one
		// unit stays in the building and only the money popup shows.
		StartSaved(true, ps => ps.Money = 499);
		Run("wait 13");
		Run("tap 0");

		Assert.Equal(500, (int)Stats.Money);
		Assert.True(MapUIController.Instance.m_MoneyLimitReachedPopup.activeSelf);
		Assert.False(MapUIController.Instance.m_CultureLimitReachedPopup.activeSelf);
		Assert.True(MapStateController.Instance.GetBuildingByIdx(0).ResourceQuantity >= 1);
	}

	[Fact]
	public void Map_ConstructCompleteAndBoostForCrystals()
	{
		// Construction spends 5 crystals and all 100 money (15 to 10). Completing costs 1 (to 9)
		// and boosting costs 6 (to 3), so a second boost opens the not-enough-crystals window.
		StartSaved(true, ps => { ps.AgeId = 1; ps.Money = 100; ps.Crystals = 15; });
		Run("tap 1");
		Press("MapUIController", "BMConstruct");
		Press("MapUIController", "ConfirmConstruct");
		Assert.Equal("BuildingConstructForCrystalsWindow", TopWindow());
		Assert.Contains("CrystalsCount=5", Session.Screen());
		Press("MapUIController", "ConfirmConstructForCrystals");
		Assert.Equal(10, (int)Stats.Crystals);
		Assert.Equal(0, (int)Stats.Money);

		Press("MapUIController", "BMComplete");
		Assert.Equal("BuildingCompleteWindow", TopWindow());
		Assert.Contains("CrystalsCount=1", Session.Screen());
		Press("MapUIController", "ConfirmCompleteCurrentOperation");
		Assert.Equal(9, (int)Stats.Crystals);
		Assert.Contains("BuildingMenuB: Title=Campfire", Session.Screen());

		Press("MapUIController", "BMBoost");
		Assert.Contains("CrystalsCount=6", Session.Screen());
		Press("MapUIController", "ConfirmBoostProduction");
		Assert.Equal(3, (int)Stats.Crystals);
		Press("MapUIController", "BMShowInfo");
		Assert.Contains("Capacity=0/60 | ProductionRate=240 per hour | Boost/Rate=x2", Session.Screen());
		Press("MapUIController", "HideBuildingInfoWindow");

		Press("MapUIController", "BMBoost");
		Assert.Equal("NotEnoughCrystalsWindow", TopWindow());
	}
}
