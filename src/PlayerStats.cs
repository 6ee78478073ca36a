/*
 * Holds the player's saved game state as one lazily created singleton, adds rewards from game
 * events, and writes or reads it as a binary file. Numbers are kept in SInt, a struct that splits
 * each int across two bit-masked fields and rebuilds it on every read. The constructor sets
 * defaults and an empty grid, then DeserializeData replaces them with the saved Data snapshot when
 * its version matches and derives resource caps from BestBuildingAgeId. Event callbacks add
 * rewards that the getters clamp to those caps, and SerializeData copies everything, plus live
 * building and tutorial state, back to disk.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine;

/// <summary>
/// Stores an int as two parts: m_Part0 keeps the bits set in mask0 and m_Part1 those set in mask1,
/// and reading ORs them back together. Example: 6 (binary 110) gives parts 2 and 4, and 2 | 4 = 6.
/// Every operator rebuilds plain ints, computes, and splits the result again, so results match
/// ordinary int arithmetic.
/// </summary>
[System.Serializable]
public struct SInt 
{
  private int m_Part0;
  private int m_Part1;
  /// <summary>
  /// The two masks must together cover all 32 bits without overlap; a bit outside both would be
  /// dropped on construction. Reading never uses the masks, only ORs the stored parts.
  /// </summary>
  private static uint mask0 = 0xAAAAAAAA;
  private static uint mask1 = 0x55555555;

  public override string ToString()
  {
    int v = (int)this;
    return String.Format("{0}", v);
  }

  /// <summary>
  /// The uint masks promote the &amp; to long; the cast back to int keeps the low 32 bits, so
  /// negative values round-trip as well.
  /// </summary>
  public SInt(int val) {
    m_Part0 = (int)(val & mask0);
    m_Part1 = (int)(val & mask1);
  }

  public static implicit operator int(SInt a) {
    int result = a.m_Part0 | a.m_Part1;
    return result;
  }
  
  public static implicit operator SInt(int a) {
    return new SInt(a);
  }
  
  public static SInt operator +(SInt a, SInt b) {
    int aVal = a;
    int bVal = b;
    int result = aVal + bVal;
    return new SInt(result);
  }
  
  public static SInt operator +(SInt a, int b) {
    int aVal = a;
    int result = aVal + b;
    return new SInt(result);
  }
  
  public static SInt operator ++(SInt a) {
    int aVal = a;
    int result = aVal + 1;
    return new SInt(result);
  }
  
  public static SInt operator -(SInt a, SInt b) {
    int aVal = a;
    int bVal = b;
    int result = aVal - bVal;
    return new SInt(result);
  }
  
  public static SInt operator *(SInt a, SInt b) {
    int aVal = a;
    int bVal = b;
    int result = aVal * bVal;
    return new SInt(result);
  }
  
  /// <summary>
  /// Integer division truncates toward zero; a zero divisor throws DivideByZeroException before any
  /// SInt is built.
  /// </summary>
  public static SInt operator /(SInt a, SInt b) {
    int aVal = a;
    int bVal = b;
    int result = aVal / bVal;
    return new SInt(result);
  }
  
  /// <summary>
  /// Compares the rebuilt values, not the stored parts.
  /// </summary>
  public static bool operator ==(SInt a, SInt b) {
    int aVal = a;
    int bVal = b;
    return aVal == bVal;
  }
  
  public static bool operator !=(SInt a, SInt b) {
    int aVal = a;
    int bVal = b;
    return aVal != bVal;
  }
}

public class PlayerStats : IGameEventListener {
    /// <summary>
    /// Set both by the Instance getter and by the constructor itself, so any PlayerStats
    /// constructed becomes the current instance.
    /// </summary>
    private static PlayerStats m_Instance = null;
    private static int m_Version = 1008; // X.YYZ - make X be complement to build number, YY - major number, Z - minor number
    
    /// <summary>
    /// Age groups run from 0 to m_MaxAgesCount - 1; the last one (16) pays crystals and no money,
    /// culture or science.
    /// </summary>
    public static int m_MaxAgesCount = 17;

    /// <summary>
    /// The first access constructs the object, which also reads the save file.
    /// </summary>
    public static PlayerStats Instance {
        get {
            if (m_Instance == null) {
                m_Instance = new PlayerStats();
            }

            return m_Instance;
        }
    }

    /// <summary>
    /// Saved building snapshot; in this class it is assigned only by DeserializeData, so
    /// GetBuildingData returns loaded values, not live buildings.
    /// </summary>
    private BuildingData[] m_BuildingsData;

    /// <summary>
    /// Row-major grid of GameField.Width * GameField.Height cells.
    /// </summary>
    private GameFieldCellData[] m_GameFieldData;

    public SInt Scores { get; set; }
    public SInt BestScores { get; set; }
    public SInt Energy { get; set; }
    public SInt Money { get; set; }
    public SInt Culture { get; set; }
    public SInt Science { get; set; }
    public SInt Crystals { get; set; }
    public SInt Ufo { get; set; }
    public bool SoundEnabled { get; set; }
    public bool MusicEnabled { get; set; }
    public SInt LargeGroupId { get; set; }
    public SInt AgeId { get; set; }
    public bool SessionInProgress { get; set; }
    public SInt BestBuildingAgeId { get; set; }
    /// <summary>
    /// Caps recomputed by DetermineResourcesGlobalLimits; they are not part of Data and are never
    /// saved.
    /// </summary>
    public SInt MoneyGlobalLimit { get; set; }
    public SInt CultureGlobalLimit { get; set; }
    public SInt ScienceGlobalLimit { get; set; }
    public SInt EnergyGlobalLimit { get; set; }
    public SInt UfoGlobalLimit { get; set; }
    public DateTime BuildingsLastUpdateTimeStamp { get; set; }
    public DateTime EnergyGeneratorLastUpdateTimeStamp { get; set; }
    public DateTime UfoGeneratorLastUpdateTimeStamp { get; set; }
    public DateTime InterstitialAdLastShowTimeStamp { get; set; }
    public bool GamePlayTutorialFinished { get; set; }
    public bool GamePlayPrimaryTutorialFinished { get; set; }
    public SInt WarehouseObjectId { get; set; }
    public SInt NotifBuildingConstructedId { get; set; }
    public SInt NotifEnergyRefilledId { get; set; }
    public SInt NotifReminderId { get; set; }
    public SInt NotifLastId { get; set; }
    public SInt GameNum { get; set; }
    public bool AutoSignInToSocialPlatform { get; set; }
    
    /// <summary>
    /// Saved tutorial snapshot, likewise assigned only by DeserializeData.
    /// </summary>
    private TutorialData[] m_TutorialsData;

    public PlayerStats() 
    {
        // Registers for game events and claims the singleton slot before loading.
        GameEventDispatcher.Instance.AttachListener(this);
        m_Instance = this;

        // Starting values, kept when there is no save, its version differs, or the primary
        // tutorial was not finished.
        Energy = 150;
        BuildingsLastUpdateTimeStamp = UnbiasedTime.Instance.Now();
        EnergyGeneratorLastUpdateTimeStamp = UnbiasedTime.Instance.Now();
        UfoGeneratorLastUpdateTimeStamp = UnbiasedTime.Instance.Now();
        InterstitialAdLastShowTimeStamp = UnbiasedTime.Instance.Now();
        WarehouseObjectId = GameFieldWarehouse.EMPTY_OBJECT;
        NotifBuildingConstructedId = -1;
        NotifEnergyRefilledId = -1;
        NotifReminderId = -1;
        NotifLastId = 0;
        SoundEnabled = true;
        MusicEnabled = true;
        Money = 250;
        Ufo = 4;
        GameNum = 0;
        AutoSignInToSocialPlatform = true;

        m_GameFieldData = new GameFieldCellData[GameField.Width * GameField.Height];

        // all cells empty
        for (int j = 0; j < GameField.Height; ++j) 
        {
            for (int i = 0; i < GameField.Width; ++i) 
            {
                // Row-major index: with a width of 8, cell (2, 3) maps to 2 + 3 * 8 = 26.
                int idx = i + j * GameField.Width;
                m_GameFieldData[idx].m_IJ = new Vec2Int(i, j);
                m_GameFieldData[idx].m_Hole = false;
                m_GameFieldData[idx].m_TokenGroup = -1;
            }
        }

        // Runs last, so saved values override the defaults above and the resource caps get set.
        DeserializeData();
    }
    /// <summary>
    /// One entry per building in map index order; m_Valid is true only for entries written by
    /// SerializeData, while the default struct returned for a missing index has it false.
    /// </summary>
    [System.Serializable]
    public struct BuildingData
    {
        public bool                 m_Valid;

        public Building.State       m_CurrentState;
        public int                  m_Level;
        public SInt                 m_ResourceQuantity;
        public float                m_OperationTimerElapsedTime;
        public float                m_ProductionTimerElapsedTime;
        public float                m_BoostTimerElapsedTime;
        public bool                 m_ProductionBoostActive;
    }
    
    /// <summary>
    /// The full save record; DeserializeData uses it only when m_Version equals the class's
    /// m_Version.
    /// </summary>
    [System.Serializable]
    public struct Data
    {
        public int                  m_Version;
        
        public SInt                 m_Scores;
        public SInt                 m_BestScores;
        public SInt                 m_Money;
        public SInt                 m_Energy;
        public SInt                 m_Culture;
        public SInt                 m_Science;
        public SInt                 m_Crystals;
        public SInt                 m_Ufo;
        public bool                 m_SoundEnabled;
        public bool                 m_MusicEnabled;
        public bool                 m_SessionInProgress;
        
        public SInt                 m_LargeGroupId;
        public SInt                 m_AgeId;
        
        public SInt                 m_BestBuildingAgeId;
        
        public BuildingData[]       m_BuildingsData;
        public DateTime             m_BuildingsLastUpdateTimeStamp;
        public DateTime             m_EnergyGeneratorLastUpdateTimeStamp;
        public DateTime             m_UfoGeneratorLastUpdateTimeStamp;
        
        public DateTime             m_InterstitialAdLastShowTimeStamp;
        
        public GameFieldCellData[]  m_GameFieldData;

        public bool                 m_GamePlayTutorialFinished;
        public bool                 m_GamePlayPrimaryTutorialFinished;
        
        public TutorialData[]       m_TutorialsData;
        
        public SInt                 m_WarehouseObjectId;

        public SInt                 m_NotifBuildingConstructedId;
        public SInt                 m_NotifEnergyRefilledId;
        public SInt                 m_NotifReminderId;
        public SInt                 m_NotifLastId;
        public SInt                 m_GameNum;
        public bool                 m_AutoSignInToSocialPlatform;
    }

    /// <summary>
    /// m_TokenGroup is -1 for an empty cell, as the constructor sets it; m_IJ holds the cell's own
    /// grid coordinates.
    /// </summary>
    [System.Serializable]
    public struct GameFieldCellData
    {
        public SInt                 m_TokenGroup;
        public Vec2Int              m_IJ;
        public bool                 m_Hole;
    }

    /// <summary>
    /// Only these three resources have a price type; crystals, energy and Ufo are handled
    /// separately.
    /// </summary>
    public enum ResourceType
    {
        RT_MONEY,
        RT_CULTURE,
        RT_SCIENCE,
    }

    [System.Serializable]
    public struct TutorialData
    {
        public bool                 m_Valid;
        public bool                 m_Processed;
    }

    /// <summary>
    /// A group prices in one resource type, so at most one of the three resource getters is
    /// nonzero, and crystals come only from the last age group.
    /// </summary>
    public override void TokensGroupDestroyed(int group, Vec2Int originIJ, int tokensInGroup) {
      Money += GetMoneyRewardForGroup(group, tokensInGroup);
      Culture += GetCultureRewardForGroup(group, tokensInGroup);
      Science += GetScienceRewardForGroup(group, tokensInGroup);
      Crystals += GetCrystalsRewardForGroup(group, tokensInGroup);
    }

    /// <summary>
    /// Called per destroyed token, so a group of n tokens adds n token scores.
    /// </summary>
    public override void TokenDestroyed(int group, Vec2Int ij) {
      Scores += GetScoresRewardForToken(group);
    }

    // returns the amount of all resources that player receives for destroying tokens group
    public int GetResourceRewardForGroup(int group, int tokensInGroup) {
      // Because at most one of the three terms is nonzero, the sum equals that single reward.
      int result = 0;
      result += GetMoneyRewardForGroup(group, tokensInGroup);
      result += GetCultureRewardForGroup(group, tokensInGroup);
      result += GetScienceRewardForGroup(group, tokensInGroup);
      return result;
    }

    // returns the amount of money that player receives for destroying tokens group
    public int GetMoneyRewardForGroup(int group, int tokensInGroup) {
      // The current Money is passed as the count so the reward cannot push Money past
      // MoneyGlobalLimit.
      return GameConfiguration.Instance.GetCharacterPriceResourceType(group) == ResourceType.RT_MONEY ? GetResourceRewardForGroup(group, tokensInGroup, (int)MoneyGlobalLimit, Money) : 0;
    }
    
    // returns the amount of culture that player receives for destroying tokens group
    public int GetCultureRewardForGroup(int group, int tokensInGroup) {
      return GameConfiguration.Instance.GetCharacterPriceResourceType(group) == ResourceType.RT_CULTURE ? GetResourceRewardForGroup(group, tokensInGroup, (int)CultureGlobalLimit, Culture) : 0;
    }
    
    // returns the amount of science that player receives for destroying tokens group
    public int GetScienceRewardForGroup(int group, int tokensInGroup) {
      return GameConfiguration.Instance.GetCharacterPriceResourceType(group) == ResourceType.RT_SCIENCE ? GetResourceRewardForGroup(group, tokensInGroup, (int)ScienceGlobalLimit, Science) : 0;
    }

    /// <summary>
    /// Example: price 20, 7 tokens, limit 100, count 95 gives 4 * 20 / 10 = 8 and headroom 5, so 5
    /// is paid.
    /// </summary>
    public int GetResourceRewardForGroup(int group, int tokensInGroup, int resourceGlobalLimit, int resourceCount) {
      if (group != (m_MaxAgesCount - 1)) {
        int resourceAmountPerToken = GameConfiguration.Instance.GetCharacterPrice(group);
        // The first three tokens of a group earn nothing; a group of 3 or fewer yields 0.
        int tokensCountInGroup = Mathf.Max(0, tokensInGroup - 3);
        // Integer division truncates, and a count already above the limit gives a negative
        // headroom that the outer Max turns into 0.
        int result = Mathf.Max(0, Mathf.Min(resourceGlobalLimit - resourceCount, tokensCountInGroup * resourceAmountPerToken / 10));
        return result;
      } else {
        return 0;
      }
    }
    
    public int GetCrystalsRewardForGroup(int group, int tokensInGroup) {
      if (group == (m_MaxAgesCount - 1)) {
        // Example: 5 tokens gives 25 + 2 * 5 = 35 crystals; no cap applies.
        int tokensCountInGroup = Mathf.Max(0, tokensInGroup - 3);
        int result = 25 + tokensCountInGroup * 5;
        return result;
      } else {
        return 0;
      }
    }

    public int GetEnergyRewardForSequence(int tokensCount) {
      int result = 0;
      // Fewer than 3 tokens leaves the reward at 0.
      if (tokensCount == 3) {
        result = 5;
      } else if (tokensCount == 4) {
        result = 10;
      } else if (tokensCount >= 5) {
        result = 15;
      }
      // Clamped to the headroom left under EnergyGlobalLimit; Energy at or above the cap earns 0.
      result = Mathf.Max(0, Mathf.Min(result, EnergyGlobalLimit - Energy));
      return result;
    }

    public int GetScoresRewardForToken(int group) {
      // Example: group 0 scores 10 per token, group 16 scores 170.
      int result = (group + 1) * 10;
      return result;
    }

    public void SerializeData() {
      // Must run before the BinaryFormatter is created below.
      SetupEnv();
      
      // Refreshed from the live sign-in state rather than the stored value, so the save reflects
      // whether the user is signed in now.
      AutoSignInToSocialPlatform = SocialUtils.Instance.IsUserAuthenticatedInSocialPlatform();
      
      var playerData = new Data();
      playerData.m_Version = m_Version;
      playerData.m_Scores = Scores;
      playerData.m_BestScores = BestScores;
      playerData.m_Money = Money;
      playerData.m_Energy = Energy;
      playerData.m_Culture = Culture;
      playerData.m_Science = Science;
      playerData.m_Crystals = Crystals;
      playerData.m_Ufo = Ufo;
      playerData.m_SoundEnabled = SoundEnabled;
      playerData.m_MusicEnabled = MusicEnabled;
      playerData.m_SessionInProgress = SessionInProgress;
      playerData.m_LargeGroupId = LargeGroupId;
      playerData.m_AgeId = AgeId;
      playerData.m_BestBuildingAgeId = BestBuildingAgeId;
      playerData.m_BuildingsLastUpdateTimeStamp = BuildingsLastUpdateTimeStamp;
      playerData.m_EnergyGeneratorLastUpdateTimeStamp = EnergyGeneratorLastUpdateTimeStamp;
      playerData.m_UfoGeneratorLastUpdateTimeStamp = UfoGeneratorLastUpdateTimeStamp;
      playerData.m_InterstitialAdLastShowTimeStamp = InterstitialAdLastShowTimeStamp;
      // Stores the array reference, not a copy of the cells.
      playerData.m_GameFieldData = m_GameFieldData;
      playerData.m_GamePlayTutorialFinished = GamePlayTutorialFinished;
      playerData.m_GamePlayPrimaryTutorialFinished = GamePlayPrimaryTutorialFinished;
      playerData.m_WarehouseObjectId = WarehouseObjectId;
      playerData.m_NotifBuildingConstructedId = NotifBuildingConstructedId;
      playerData.m_NotifEnergyRefilledId = NotifEnergyRefilledId;
      playerData.m_NotifReminderId = NotifReminderId;
      playerData.m_NotifLastId = NotifLastId;
      playerData.m_GameNum = GameNum;
      playerData.m_AutoSignInToSocialPlatform = AutoSignInToSocialPlatform;

      var mapController = MapStateController.Instance;
      // Get Buildings Data
      int buildingsCount = mapController.GetBuildingsCount();
      playerData.m_BuildingsData = new BuildingData[buildingsCount];
      // Entries follow the map's building index order, which GetBuildingData relies on when read
      // back by index.
      for (int i = 0; i < buildingsCount; ++i) {
        Building building = mapController.GetBuildingByIdx(i);
        playerData.m_BuildingsData[i].m_Valid = true;
        playerData.m_BuildingsData[i].m_CurrentState = building.CurrentState;
        playerData.m_BuildingsData[i].m_Level = building.Level;
        playerData.m_BuildingsData[i].m_ResourceQuantity = building.ResourceQuantity; 
	      playerData.m_BuildingsData[i].m_OperationTimerElapsedTime = building.GetOperationTimerElapsedTime();
	      playerData.m_BuildingsData[i].m_ProductionTimerElapsedTime = building.GetProductionTimerElapsedTime();
        playerData.m_BuildingsData[i].m_BoostTimerElapsedTime = building.GetBoostTimerElapsedTime();
        playerData.m_BuildingsData[i].m_ProductionBoostActive = building.ProductionBoostActive;
      }

      // Get Tutorials Data
      int tutorialsCount = TutorialSystem.Instance.GetTutorialsCount();
      playerData.m_TutorialsData = new TutorialData[tutorialsCount];
      for (int i = 0; i < tutorialsCount; ++i) {
        // Any state other than ST_NOT_STARTED counts as processed, so a started but unfinished
        // tutorial is saved as processed.
        bool processed = TutorialSystem.Instance.GetTutorialState(i) != TutorialSystem.TutorialDef.State.ST_NOT_STARTED;
        playerData.m_TutorialsData[i].m_Valid = true;
        playerData.m_TutorialsData[i].m_Processed = processed;
      }

      try {
        BinaryFormatter bf = new BinaryFormatter();
        // File.Create replaces any existing save at this fixed path.
        using (FileStream file = File.Create (Application.persistentDataPath + "/properties." + "bin")) {
          bf.Serialize(file, playerData);
        }
      } catch (Exception e) {
        Debug.Log(e);
      }
    }
    
    public void DeserializeData() {
      SetupEnv();
    
      var playerData = new Data();
	  BinaryFormatter bf = new BinaryFormatter();
      FileStream file = null;
      try {
        // FileMode.Open throws when no save exists, which lands in the catch and keeps the
        // defaults.
        file = File.Open(Application.persistentDataPath + "/properties." + "bin", FileMode.Open);
        playerData = (Data)bf.Deserialize(file);
        file.Close();
        // A version mismatch discards the whole save, crystals included.
        if (playerData.m_Version == m_Version) {
          // Crystals are restored whenever the version matches, even if the primary tutorial was
          // not finished.
          Crystals = playerData.m_Crystals;
          // Every other value is restored only once the primary tutorial is finished; otherwise
          // the session starts from defaults.
          if (playerData.m_GamePlayPrimaryTutorialFinished) {
            Scores = playerData.m_Scores;
            BestScores = playerData.m_BestScores;
            Money = playerData.m_Money;
            Energy = playerData.m_Energy;
            Culture = playerData.m_Culture;
            Science = playerData.m_Science;
            Ufo = playerData.m_Ufo;
            SoundEnabled = playerData.m_SoundEnabled;
            MusicEnabled = playerData.m_MusicEnabled;
            SessionInProgress = playerData.m_SessionInProgress;
            LargeGroupId = playerData.m_LargeGroupId;
            AgeId = playerData.m_AgeId;
            BestBuildingAgeId = playerData.m_BestBuildingAgeId;
            m_BuildingsData = playerData.m_BuildingsData;
            BuildingsLastUpdateTimeStamp = playerData.m_BuildingsLastUpdateTimeStamp;
            EnergyGeneratorLastUpdateTimeStamp = playerData.m_EnergyGeneratorLastUpdateTimeStamp;
            UfoGeneratorLastUpdateTimeStamp = playerData.m_UfoGeneratorLastUpdateTimeStamp;
            InterstitialAdLastShowTimeStamp = playerData.m_InterstitialAdLastShowTimeStamp;
            m_GameFieldData = playerData.m_GameFieldData;
            GamePlayTutorialFinished = playerData.m_GamePlayTutorialFinished;
            GamePlayPrimaryTutorialFinished = playerData.m_GamePlayPrimaryTutorialFinished;
            m_TutorialsData = playerData.m_TutorialsData;
            WarehouseObjectId = playerData.m_WarehouseObjectId;
            NotifBuildingConstructedId = playerData.m_NotifBuildingConstructedId;
            NotifEnergyRefilledId = playerData.m_NotifEnergyRefilledId;
            NotifReminderId = playerData.m_NotifReminderId;
            NotifLastId = playerData.m_NotifLastId;
            GameNum = playerData.m_GameNum;
            AutoSignInToSocialPlatform = playerData.m_AutoSignInToSocialPlatform;
          }
        }
      } catch (Exception) {
        if (file != null)
          file.Close();
      }

      // Runs even when loading failed, deriving caps from BestBuildingAgeId, which stays 0 if
      // nothing was restored.
      DetermineResourcesGlobalLimits();
    }

    public BuildingData GetBuildingData(int idx) 
    {
        BuildingData result;
        result = new BuildingData();

        // A null array or an out-of-range index returns a default entry with m_Valid false.
        if (m_BuildingsData != null && idx >= 0 && idx < m_BuildingsData.GetLength(0))
        {
            result = m_BuildingsData[idx];
        }

        return result;
    }

    public TutorialData GetTutorialData(int idx) 
    {
        TutorialData result;
        result = new TutorialData();

        // Same rule as GetBuildingData: missing data yields m_Valid false.
        if (m_TutorialsData != null && idx >= 0 && idx < m_TutorialsData.GetLength(0))
        {
            result = m_TutorialsData[idx];
        }

        return result;
    }

    public void SetGameFieldCellData(int i, int j, GameFieldCellData celldata) 
    {
        // Out-of-range coordinates are silently ignored.
        if (i >= 0 && i < GameField.Width && j >= 0 && j < GameField.Height)
        {
            m_GameFieldData[i + j * GameField.Width] = celldata;
        }
    }

    public GameFieldCellData GetGameFieldCellData(int i, int j) 
    {
        GameFieldCellData result;
        result = new GameFieldCellData();

        // Out-of-range coordinates return a default cell, whose m_TokenGroup is 0 rather than the
        // -1 used for empty cells.
        if (i >= 0 && i < GameField.Width && j >= 0 && j < GameField.Height)
        {
            result = m_GameFieldData[i + j * GameField.Width];
        }

        return result;
    }

    public int GetResourceAmount(ResourceType resource) {
      if (resource == ResourceType.RT_CULTURE) {
        return (int)Culture;
      } else if (resource == ResourceType.RT_MONEY) {
        return (int)Money;
      } else if (resource == ResourceType.RT_SCIENCE) {
        return (int)Science;
      } else {
        // Reached only by a cast value outside the three enum members.
        return 0;
      }
    }

    /// <summary>
    /// The amount is stored as given, with no clamp to the global limits.
    /// </summary>
    public void SetResourceAmount(ResourceType resource, int amount) {
      if (resource == ResourceType.RT_CULTURE) {
        Culture = amount;
      } else if (resource == ResourceType.RT_MONEY) {
        Money = amount;
      } else if (resource == ResourceType.RT_SCIENCE) {
        Science = amount;
      }
    }

    /// <summary>
    /// Sets the variable for the whole process; both SerializeData and DeserializeData call it
    /// first.
    /// </summary>
    private static void SetupEnv() {
      // required on oldest Android devices. otherwise exception may occur https://support.google.com/faqs/answer/9035342
      System.Environment.SetEnvironmentVariable ("MONO_REFLECTION_SERIALIZER", "yes");
    }
    
    public override void BuildingConstructed(int id) {
      // Replaces the previous value with the given id, without comparing, then recomputes every
      // cap from it.
      BestBuildingAgeId = id;
      DetermineResourcesGlobalLimits();
    }
    
    private void DetermineResourcesGlobalLimits() {
      CultureGlobalLimit = GameConfiguration.Instance.GetCultureGlobalLimit(BestBuildingAgeId);
      MoneyGlobalLimit = GameConfiguration.Instance.GetMoneyGlobalLimit(BestBuildingAgeId);
      ScienceGlobalLimit = GameConfiguration.Instance.GetScienceGlobalLimit(BestBuildingAgeId);
      EnergyGlobalLimit = GameConfiguration.Instance.GetEnergyGlobalLimit(BestBuildingAgeId);
      // The Ufo cap is fixed at 4 for every age, equal to the starting Ufo.
      UfoGlobalLimit = 4;
    }

    public override void ComboHappened(int tokensCount) {
      // Energy is capped through GetEnergyRewardForSequence, so a full bar gains nothing.
      Energy += GetEnergyRewardForSequence(tokensCount);
    }
}
