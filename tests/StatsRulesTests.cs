/*
 * Unit tests of PlayerStats, SInt, EnergyGenerator and Building against the loaded configuration,
 * reading results straight from PlayerStats.Instance. The Building tests hand-build a Campfire and
 * advance its clock in seconds with LazyUpdate. Events records what GameEventDispatcher sends, so
 * the order of those events can be checked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>PlayerStats' values, rewards and save, the generators and the buildings.</summary>
public class StatsRulesTests : GameTest
{
	/// <summary>
	/// Registers itself with the dispatcher on construction and keeps each building event as text,
	/// in arrival order.
	/// </summary>
	class Events : IGameEventListener
	{
		public readonly List<string> Seen = new List<string>();

		public Events()
		{
			GameEventDispatcher.Instance.AttachListener(this);
		}

		public override void BuildingConstructed(int id) { Seen.Add("constructed " + id); }
		public override void BuildingResourceGlobalLimitReached(int id) { Seen.Add("limit " + id); }
		public override void BuildingResourceCollected(int id) { Seen.Add("collected " + id); }
	}

	[Fact]
	public void SInt_ArithmeticAsInt()
	{
		// SInt must match plain int arithmetic, including -20 / 6 truncating to -3, the prefix
		// increment, equality and ToString.
		int a = -20, b = 6;
		SInt x = a;
		SInt y = b;
		Assert.Equal(a + b, (int)(x + y));
		Assert.Equal(a + b, (int)(x + b));
		Assert.Equal(a - b, (int)(x - y));
		Assert.Equal(a * b, (int)(x * y));
		Assert.Equal(a / b, (int)(x / y));
		Assert.Equal(a + 1, (int)(++x));
		Assert.True(x != y);
		Assert.True((SInt)b == y);
		Assert.Equal(b.ToString(), y.ToString());
	}

	[Theory]
	[InlineData(0, 5, 10, 0, 0, 0, 10)]
	[InlineData(2, 13, 0, 0, 60, 0, 30)]
	[InlineData(16, 6, 0, 0, 0, 40, 170)]
	public void Rewards_ForAGroupFollowTheCharacterPriceAndTheLimits(int group, int tokens, int money, int culture, int science, int crystals, int scorePerToken)
	{
		// Each row gives a group level and token count, the expected money, culture, science and
		// crystal rewards, and the scores per token. Money starts at 250, and destroying the group
		// adds that money and those crystals.
		PlayerStats ps = PlayerStats.Instance;
		Assert.Equal(250, (int)ps.Money);
		Assert.Equal(money, ps.GetMoneyRewardForGroup(group, tokens));
		Assert.Equal(culture, ps.GetCultureRewardForGroup(group, tokens));
		Assert.Equal(science, ps.GetScienceRewardForGroup(group, tokens));
		Assert.Equal(money + culture + science, ps.GetResourceRewardForGroup(group, tokens));
		Assert.Equal(crystals, ps.GetCrystalsRewardForGroup(group, tokens));
		Assert.Equal(scorePerToken, ps.GetScoresRewardForToken(group));

		ps.TokensGroupDestroyed(group, new Vec2Int(0, 0), tokens);
		Assert.Equal(250 + money, (int)ps.Money);
		Assert.Equal(crystals, (int)ps.Crystals);
	}

	[Theory]
	[InlineData(2, 100, 0)]
	[InlineData(4, 100, 10)]
	[InlineData(7, 100, 15)]
	[InlineData(5, 148, 2)]
	public void Rewards_EnergyForACombo(int upgrades, int energy, int reward)
	{
		// Each row gives the upgrades in the combo, the starting energy and the reward. 2 upgrades
		// pay nothing, 4 pay 10 and 7 pay 15, while 5 at 148 energy pay just 2, the rest of the
		// way to 150.
		PlayerStats ps = PlayerStats.Instance;
		ps.Energy = energy;
		Assert.Equal(reward, ps.GetEnergyRewardForSequence(upgrades));
		ps.ComboHappened(upgrades);
		Assert.Equal(energy + reward, (int)ps.Energy);
	}

	[Theory]
	[InlineData(0, false, 5, 250)]
	[InlineData(-1, true, 0, 250)]
	public void Save_LoadsOnlyItsOwnVersionAndAllButCrystalsAfterTheFirstTutorial(int versionOffset, bool tutorialFinished, int crystals, int money)
	{
		// A save of another version loads nothing, leaving crystals at 0 and money at 250. A save
		// of the current version with the first tutorial unfinished loads its 5 crystals but not
		// its 999 money.
		PlayerStats.Data data = new PlayerStats.Data();
		data.m_Version = SaveVersion + versionOffset;
		data.m_GamePlayPrimaryTutorialFinished = tutorialFinished;
		data.m_Crystals = 5;
		data.m_Money = 999;
		WriteSave(data);

		PlayerStats ps = PlayerStats.Instance;

		Assert.Equal(crystals, (int)ps.Crystals);
		Assert.Equal(money, (int)ps.Money);
	}

	[Theory]
	[InlineData(0.5, 10, 10)]
	[InlineData(150, 10, 12)]
	public void EnergyGenerator_GivesOneAMinuteForTheGapAndCarriesTheRest(double gap, int before, int after)
	{
		// Each row gives the seconds since the last update and the energy before and after. 150
		// seconds are two whole minutes, taking energy from 10 to 12, and the 30 left over carry,
		// so 30.1 more seconds add the next point. Half a second gives nothing and carries
		// nothing, so a full minute more is needed.
		PlayerStats ps = PlayerStats.Instance;
		ps.Energy = before;
		ps.EnergyGeneratorLastUpdateTimeStamp = UnbiasedTime.Instance.Now() - TimeSpan.FromSeconds(gap);
		EnergyGenerator generator = new EnergyGenerator();

		generator.Update();
		Assert.Equal(after, (int)ps.Energy);

		double carried = gap > 1 ? gap % 60 : 0;
		EngineHost.Frame(60 - (float)carried + 0.1f);
		generator.Update();
		Assert.Equal(Math.Min(after + 1, 150), (int)ps.Energy);
	}

	/// <summary>
	/// Builds an unbuilt single-level culture building (level -1) costing 150 money and 20 culture
	/// and built in 1800 seconds. It holds 60 and produces 240 an hour, one unit every 15 seconds.
	/// Init runs only after every field is set.
	/// </summary>
	static Building Campfire()
	{
		Building b = new Building();
		b.ID = 1;
		Building.BuildingLevelInfo info = new Building.BuildingLevelInfo();
		info.Capacity = 60;
		info.ProductionRate = 240;
		info.PriceMoney = 150;
		info.PriceCulture = 20;
		info.ConstructionTime = 1800;
		b.LevelInfo0 = info;
		b.Level = -1;
		b.MaxLevelsCount = 1;
		b.Production = Building.ProductionType.PT_CULTURE;
		b.CurrentState = Building.State.ST_UNLOCKED;
		b.Init();
		return b;
	}

	[Fact]
	public void Building_ConstructionPaysOrFallsShortAndWaits()
	{
		PlayerStats ps = PlayerStats.Instance;
		Events events = new Events();
		Building b = Campfire();

		// Construct and ConstructForCrystals return 1 and change nothing when short, with no
		// culture and no crystals. With 25 culture, construction pays 150 money and 20 culture and
		// starts.
		Assert.Equal(1, b.Construct());
		Assert.Equal(2, b.GetConstructionCrystalsPrice());
		Assert.Equal(1, b.ConstructForCrystals());
		ps.Culture = 25;
		Assert.Equal(0, b.Construct());
		Assert.Equal(100, (int)ps.Money);
		Assert.Equal(5, (int)ps.Culture);
		Assert.Equal(Building.State.ST_CONSTRUCTING, b.CurrentState);
		// The finish-now price falls with the time left: 3 crystals at 1800 s, 2 at 601 s and 1 at
		// 1 s. Completing with only 2 of the 3 crystals does nothing.
		Assert.Equal(3, b.GetCurrentOperationCrystalsPrice());
		ps.Crystals = 2;
		b.CompleteCurrentOperation();
		Assert.Equal(Building.State.ST_CONSTRUCTING, b.CurrentState);
		Assert.Equal(2, (int)ps.Crystals);

		b.LazyUpdate(1199);
		Assert.Equal(2, b.GetCurrentOperationCrystalsPrice());
		b.LazyUpdate(600);
		Assert.Equal(1, b.GetCurrentOperationCrystalsPrice());
		Assert.Equal(Building.State.ST_CONSTRUCTING, b.CurrentState);
		b.LazyUpdate(1);
		Assert.Equal(Building.State.ST_PRODUCTION, b.CurrentState);
		Assert.Equal(0, b.Level);
		Assert.Equal(0, b.GetCurrentOperationCrystalsPrice());
		Assert.Equal(new[] { "constructed 1" }, events.Seen);
	}

	[Fact]
	public void Building_ProducesUpToCapacityFasterWhileBoosted()
	{
		PlayerStats ps = PlayerStats.Instance;
		Building b = Campfire();
		b.CurrentState = Building.State.ST_PRODUCTION;
		b.Level = 0;
		b.Init();

		// At 240 an hour a unit takes 15 seconds, so 14.9 s yield none and 15.1 s yield one.
		b.LazyUpdate(14.9f);
		Assert.Equal(0, b.ResourceQuantity);
		b.LazyUpdate(0.2f);
		Assert.Equal(1, b.ResourceQuantity);

		// Boosting costs 6 crystals and does nothing without them. While boosted, 7.5 s yield a
		// unit, twice the rate. After an hour the boost is over and the stock stops at its
		// capacity of 60.
		Assert.Equal(6, b.GetBoostCrystalsPrice());
		b.BoostProductionRate();
		Assert.False(b.ProductionBoostActive);
		ps.Crystals = 6;
		b.BoostProductionRate();
		Assert.True(b.ProductionBoostActive);
		Assert.Equal(0, (int)ps.Crystals);
		b.LazyUpdate(7.5f);
		Assert.Equal(2, b.ResourceQuantity);

		b.LazyUpdate(3600);
		Assert.False(b.ProductionBoostActive);
		Assert.Equal(60, b.ResourceQuantity);
	}

	[Fact]
	public void Building_CollectsUpToTheGlobalLimit()
	{
		PlayerStats ps = PlayerStats.Instance;
		Events events = new Events();
		Building b = Campfire();
		b.CurrentState = Building.State.ST_PRODUCTION;
		b.ResourceQuantity = 30;
		ps.Culture = 90;

		// Culture 90 under a limit of 100: collecting 30 moves only 10 and leaves 20, and the next
		// collection moves none. The limit event fires both before and after the collect event.
		Assert.Equal(10, b.CollectResources());
		Assert.Equal(100, (int)ps.Culture);
		Assert.Equal(20, b.ResourceQuantity);
		Assert.Equal(0, b.CollectResources());
		Assert.Equal(new[] { "limit 1", "collected 1", "limit 1" }, events.Seen);
	}
}
