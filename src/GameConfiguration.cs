/*
 * Loads three CSV text resources on first use and answers per-age balance queries from them:
 * building prices, build times, production, global limits, character prices, field cell unlock
 * ages and token spawn groups. Reading Instance creates the object, and its constructor calls
 * Initialize to fill m_Values, m_GameFieldConfig and m_TokensSpawnConfig, then logs the detected
 * screen and device types. Most getters go through GetAgeParamAsInt or GetAgeParamAsString, which
 * find a column by its header text and an age by its row index. LoadBuildingsConfiguration also
 * works out per-type maxima once, and later getters return them unchanged.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameConfiguration
{
	/// <summary>
	/// Created on the first read of Instance; the constructor is public, so other instances can
	/// also be built, and each of them loads every resource again.
	/// </summary>
	private static GameConfiguration m_Instance;

    /// <summary>
    /// Game field grid exactly as CSVReader returns it, read by [i, j] in
    /// GetGameFieldCellUnlockAge.
    /// </summary>
    string[,]m_GameFieldConfig;
	/// <summary>
	/// Number of age rows read from the buildings CSV; every age-indexed lookup in m_Values is
	/// bounded by it.
	/// </summary>
	int m_AgesNum = 0;
	/// <summary>
	/// Highest production rate seen among the ages of each production type, set once by
	/// LoadBuildingsConfiguration; a type that no age produces keeps 0.
	/// </summary>
	int m_BuildingsMaxProductionRateMoney = 0;
	int m_BuildingsMaxProductionRateCulture = 0;
	int m_BuildingsMaxProductionRateScience = 0;

	/// <summary>
	/// Same per-type maxima as the rates above, taken from the Production Limit column.
	/// </summary>
	int m_BuildingsMaxCapacityMoney = 0;
	int m_BuildingsMaxCapacityCulture = 0;
	int m_BuildingsMaxCapacityScience = 0;

	/// <summary>
	/// Buildings CSV: the header text of each column mapped to its values, one entry per age in row
	/// order.
	/// </summary>
	Dictionary<string, List<string>> m_Values = new Dictionary<string, List<string> >();
	/// <summary>
	/// Token spawn CSV in the same header-to-values layout; its lists are indexed by age but
	/// bounded by their own length, not by m_AgesNum.
	/// </summary>
	Dictionary<string, List<string>> m_TokensSpawnConfig = new Dictionary<string, List<string> >();

	/// <summary>
	/// Fixed crystal price returned by GetEnergyRefillPriceCrystals; none of the loaded resources
	/// changes it.
	/// </summary>
	int m_EnergyRefillPrice = 12;

	public enum ScreenType { ST_NARROW_SCREEN, ST_WIDE_SCREEN };
	public enum DeviceType { DT_DEFAULT, DT_PHONE, DT_TABLET }
	public enum BuildingIds { BI_CELL_TOWER = 0 };

	/// <summary>
	/// Floors used by GetCultureGlobalLimit and GetScienceGlobalLimit, so a blank or small CSV
	/// value still gives at least 80 or 40.
	/// </summary>
	static int CULTURE_GLOBAL_LIMIT_MIN = 80;
	static int SCIENCE_GLOBAL_LIMIT_MIN = 40;

	public static GameConfiguration Instance
	{
		get 
		{
			if( m_Instance == null )
			{
				m_Instance = new GameConfiguration();
			}

			return m_Instance;
		}
	}

	/// <summary>
	/// Resources.Load is synchronous, so the first Instance access pays for parsing all three CSV
	/// files; the logged screen and device types are computed again on each call, not stored.
	/// </summary>
	public GameConfiguration()
	{
		Initialize();

		DeviceType dt = GetDeviceType();
		ScreenType st = GetScreenType();
		float physicalScreenSize = GetPhysicalScreenSize();

		Debug.Log(string.Format("Screen Type: {0}", st.ToString()));
		Debug.Log(string.Format("Device Type: {0}; Screen Size: {1} inches", dt.ToString(), physicalScreenSize));
        
	}

	public int GetAgesCount()
	{
		return m_AgesNum;
	}

	public int GetBuildingConstructionTime(int ageIdx)
	{
		return GetAgeParamAsInt(ageIdx, "Build Time, seconds");
	}

	public int GetBuildingPriceMoney(int ageIdx)
	{
		return GetAgeParamAsInt(ageIdx, "Price Money");
	}

	public int GetBuildingPriceCulture(int ageIdx)
	{
		return GetAgeParamAsInt(ageIdx, "Price Culture");
	}

	public int GetBuildingPriceScience(int ageIdx)
	{
		return GetAgeParamAsInt(ageIdx, "Price Science");
	}

	/// <summary>
	/// Maps the CSV text to the enum; unknown text, or the empty string returned for ages at or
	/// past m_AgesNum, falls back to PT_MONEY.
	/// </summary>
	public Building.ProductionType GetBuildingProductionType(int ageIdx)
	{
		string value = GetAgeParamAsString(ageIdx, "Production Type");
		if (value.Equals("Money"))
		{
			return Building.ProductionType.PT_MONEY;
		} else if (value.Equals("Culture points"))
		{
			return Building.ProductionType.PT_CULTURE;
		} else if (value.Equals("Science points"))
		{
			return Building.ProductionType.PT_SCIENCE;
		}

		return Building.ProductionType.PT_MONEY;
	}

	public int GetBuildingProductionRate(int ageIdx)
	{
		return GetAgeParamAsInt(ageIdx, "Production Rate /per hour");
	}

	/// <summary>
	/// Reads one of three accumulated-quantity columns chosen by type; any other enum value gives
	/// 0.
	/// </summary>
	public int GetBuildingAccumProductionRate(Building.ProductionType type, int ageIdx)
	{
		if (type == Building.ProductionType.PT_CULTURE) {
			return GetAgeParamAsInt (ageIdx, "Accum. Culture Production Quantity /per hour");
		} else if (type == Building.ProductionType.PT_SCIENCE) {
			return GetAgeParamAsInt (ageIdx, "Accum. Science Production Quantity /per hour");
		} else if (type == Building.ProductionType.PT_MONEY) {
			return GetAgeParamAsInt (ageIdx, "Accum. Money Production Quantity /per hour");
		}

		return 0;
	}

	/// <summary>
	/// Walks ages 0..ageIdx and keeps the rate of the latest age whose building produces the given
	/// type, or 0 if none does. Example: ages Money 10, Culture 5, Money 20 give Money at age 1 =
	/// 10, Money at age 2 = 20 and Science at age 2 = 0.
	/// </summary>
	public int GetProductionRate(Building.ProductionType type, int ageIdx)
	{
		int res = 0;
		for (int i=0; i <= ageIdx; ++i)
		{
		   if (GetBuildingProductionType (i) == type) 
		   {
		       res = GetBuildingProductionRate (i);
		   }
		}

		return res;
	}

	public int GetBuildingProductionLimit(int ageIdx)
	{
		return GetAgeParamAsInt(ageIdx, "Production Limit");
	}

	public int GetMoneyGlobalLimit(int ageIdx)
	{
		return GetAgeParamAsInt(ageIdx, "Money Global Limit");
	}

	/// <summary>
	/// Example: a column value of 50 returns 80, and a value of 120 returns 120.
	/// </summary>
	public int GetCultureGlobalLimit(int ageIdx)
	{
		return Mathf.Max(GetAgeParamAsInt(ageIdx, "Culture Global Limit"),CULTURE_GLOBAL_LIMIT_MIN);
	}

	public int GetScienceGlobalLimit(int ageIdx)
	{
		return Mathf.Max(GetAgeParamAsInt(ageIdx, "Science Global Limit"), SCIENCE_GLOBAL_LIMIT_MIN);
	}

	public int GetEnergyGlobalLimit(int ageIdx)
	{
		return GetAgeParamAsInt(ageIdx, "Energy Global Limit");
	}

	public int GetBuildingsMaxProductionRate(Building.ProductionType prodType)
	{
		if (prodType == Building.ProductionType.PT_CULTURE) {
			return GetBuildingsMaxProductionRateCulture ();
		} else if (prodType == Building.ProductionType.PT_MONEY) {
			return GetBuildingsMaxProductionRateMoney ();
		} else if (prodType == Building.ProductionType.PT_SCIENCE) {
			return GetBuildingsMaxProductionRateScience ();
		}
		return 0;
	}


	public int GetBuildingsMaxProductionRateMoney()
	{
		return m_BuildingsMaxProductionRateMoney;
	}

	public int GetBuildingsMaxProductionRateCulture()
	{
		return m_BuildingsMaxProductionRateCulture;
	}

	public int GetBuildingsMaxProductionRateScience()
	{
		return m_BuildingsMaxProductionRateScience;
	}

	public int GetBuildingsMaxCapacity(Building.ProductionType prodType)
	{
		if (prodType == Building.ProductionType.PT_CULTURE) {
			return GetBuildingsMaxCapacityCulture();
		} else if (prodType == Building.ProductionType.PT_MONEY) {
			return GetBuildingsMaxCapacityMoney();
		} else if (prodType == Building.ProductionType.PT_SCIENCE) {
			return GetBuildingsMaxCapacityScience();
		}
		return 0;
	}

	public int GetBuildingsMaxCapacityMoney()
	{
		return m_BuildingsMaxCapacityMoney;
	}

	public int GetBuildingsMaxCapacityCulture()
	{
		return m_BuildingsMaxCapacityCulture;
	}

	public int GetBuildingsMaxCapacityScience()
	{
		return m_BuildingsMaxCapacityScience;
	}

	/// <summary>
	/// Reads the field grid by cell coordinates. Coordinates outside the grid or a null entry give
	/// 99, and text that does not parse as an int gives 0. Unlike the other loaders, this grid is
	/// used at its full size.
	/// </summary>
	public int GetGameFieldCellUnlockAge(int i, int j)
	{
		if (i >= 0 && j >= 0 && i < m_GameFieldConfig.GetLength(0) && j < m_GameFieldConfig.GetLength(1))
		{
			string strValue = m_GameFieldConfig[i, j];
            if (strValue == null) { return 99; }
            int iValue = 0;
			int.TryParse(strValue, out iValue);
			return iValue;
		}

		return 99;
	}

	/// <summary>
	/// GetAgeParamAsInt does not guard negative indices, so they return 0 here before any lookup.
	/// </summary>
	public int GetCharacterPrice(int ageIdx)
	{
		if (ageIdx < 0)
			return 0;
		return GetAgeParamAsInt(ageIdx, "Character Price");
	}

	/// <summary>
	/// Negative indices return RT_MONEY; otherwise this uses the same text mapping as
	/// GetBuildingProductionType, with RT_MONEY for unknown text.
	/// </summary>
	public PlayerStats.ResourceType GetCharacterPriceResourceType(int ageIdx)
	{
		if (ageIdx < 0)
			return PlayerStats.ResourceType.RT_MONEY;

		string value = GetAgeParamAsString(ageIdx, "Character Price Resource Type");
		if (value.Equals("Money"))
		{
			return PlayerStats.ResourceType.RT_MONEY;
		} else if (value.Equals("Culture points"))
		{
			return PlayerStats.ResourceType.RT_CULTURE;
		} else if (value.Equals("Science points"))
		{
			return PlayerStats.ResourceType.RT_SCIENCE;
		}

		return PlayerStats.ResourceType.RT_MONEY;
	}

	public int GetEnergyRefillPriceCrystals()
	{
		return m_EnergyRefillPrice;
	}

	/// <summary>
	/// Compares the long side to the short side: 1024x768 gives 1.33 and counts as narrow,
	/// 1920x1080 gives 1.78 and counts as wide.
	/// </summary>
	public ScreenType GetScreenType()
	{
		int minScreenSide = Mathf.Min (Screen.width, Screen.height);
		int maxScreenSide = Mathf.Max (Screen.width, Screen.height);

		float ratio = (1.0f * maxScreenSide) / minScreenSide;

		ScreenType st = (ratio < 1.4) ? ScreenType.ST_NARROW_SCREEN : ScreenType.ST_WIDE_SCREEN;
		return st;
	}

	/// <summary>
	/// Divides the pixel diagonal by dots per inch. Example: 1920x1080 at 440 dpi gives a diagonal
	/// of about 2203 px, so about 5.0 inches. Screen.dpi is 0 when Unity cannot report it, and 10
	/// inches is assumed then.
	/// </summary>
	public float GetPhysicalScreenSize()
	{
		float diagonalSize = Mathf.Sqrt(1.0f * Screen.width * Screen.width + 1.0f * Screen.height * Screen.height);
		float size = (Screen.dpi > 0) ? (diagonalSize / Screen.dpi) : 10f;
		return size;
	}

	/// <summary>
	/// Diagonals under 7 inches count as phones and all others as tablets, so DT_DEFAULT is never
	/// returned here and an unknown dpi gives DT_TABLET.
	/// </summary>
	public DeviceType GetDeviceType()
	{
		DeviceType dt = (GetPhysicalScreenSize() < 7) ? DeviceType.DT_PHONE : DeviceType.DT_TABLET; 
		return dt;
	}

	/// <summary>
	/// A missing Min Group Id column throws KeyNotFoundException, and an index past the end of the
	/// list gives 0.
	/// </summary>
	public int GetSpawnMinTokenGroup(int ageIdx)
	{
		List<string> values = m_TokensSpawnConfig["Min Group Id"];
		if (ageIdx < values.Count) {
			string strValue = values [ageIdx];
			int value = 0;
			int.TryParse (strValue, out value);
			return value;
		}

		return 0;
	}

	public int GetSpawnMaxTokenGroup(int ageIdx)
	{
		List<string> values = m_TokensSpawnConfig["Max Group Id"];
		if (ageIdx < values.Count) {
			string strValue = values [ageIdx];
			int value = 0;
			int.TryParse (strValue, out value);
			return value;
		}

		return 0;
	}

	/// <summary>
	/// Only the upper bound is checked: an unknown column name throws KeyNotFoundException, and a
	/// negative ageIdx throws ArgumentOutOfRangeException from the list. Blank or non-numeric cells
	/// give 0, because TryParse sets val to 0 when it fails.
	/// </summary>
	private int GetAgeParamAsInt(int ageIdx, string name)
	{
		if (ageIdx < GetAgesCount())
		{
			string value = m_Values [name] [ageIdx];
			int val;
			int.TryParse(value, out val);
			return val;
		}

		return 0;
	}

	private float GetAgeParamAsFloat(int ageIdx, string name)
	{
		if (ageIdx < GetAgesCount())
		{
			string value = m_Values [name] [ageIdx];
			float val;
			float.TryParse(value, out val);
			return val;
		}
		
		return 0.0f;
	}

	private string GetAgeParamAsString(int ageIdx, string name)
	{
		if (ageIdx < GetAgesCount())
		{
			string value = m_Values [name] [ageIdx];
			return value;
		}
		
		return string.Empty;
	}

	/// <summary>
	/// Each loader fills only its own field, so the three calls do not depend on one another's
	/// order.
	/// </summary>
	void Initialize()
	{
		LoadBuildingsConfiguration();
		LoadGameFieldConfiguration();
		LoadTokensSpawnConfiguration();
	}

	void LoadBuildingsConfiguration()
	{
		// A missing GameConfiguration resource leaves data null, and data.text then throws
		// NullReferenceException.
		TextAsset data = Resources.Load("GameConfiguration") as TextAsset;
		string[,] grid = CSVReader.SplitCsvGrid(data.text);

		// Dimension 0 is treated as columns and dimension 1 as rows: row 0 holds the header names
		// that key m_Values, and each later row holds one age. Both loops stop below
		// GetUpperBound, so the last index of each dimension is not read. A repeated header makes
		// both of its columns append to one shared list.
		for (int j = 0; j < grid.GetUpperBound(1); ++j)
		{
			for (int i=0; i < grid.GetUpperBound(0); ++i)
			{
				if (j == 0)
				{
					// Every list is created in the j == 0 pass before any Add, so the header row
					// has to be read first.
					m_Values [grid [i, 0]] = new List<string>();
				} else
				{
					m_Values [grid [i, 0]].Add(grid[i, j]);
				}
			}
		}

		// Matches the number of rows appended above. Example: a grid 12 entries long along
		// dimension 1 has upper bound 11, so rows 1 to 10 are read and there are 10 ages.
		m_AgesNum = Mathf.Max(0, grid.GetUpperBound(1) - 1);

		// Ages with unknown type text count as money here, because GetBuildingProductionType falls
		// back to PT_MONEY.
		for (int i=0; i<m_AgesNum; ++i)
		{
			Building.ProductionType prodType = GetBuildingProductionType(i);
			int rate = GetBuildingProductionRate (i);
			int capacity = GetBuildingProductionLimit (i);

			if (prodType == Building.ProductionType.PT_MONEY)
			{
				m_BuildingsMaxProductionRateMoney = Mathf.Max(m_BuildingsMaxProductionRateMoney, rate);
				m_BuildingsMaxCapacityMoney = Mathf.Max(m_BuildingsMaxCapacityMoney, capacity);
			} else if (prodType == Building.ProductionType.PT_CULTURE)
			{
				m_BuildingsMaxProductionRateCulture = Mathf.Max(m_BuildingsMaxProductionRateCulture, rate);
				m_BuildingsMaxCapacityCulture = Mathf.Max(m_BuildingsMaxCapacityCulture, capacity);
			} else if (prodType == Building.ProductionType.PT_SCIENCE)
			{
				m_BuildingsMaxProductionRateScience = Mathf.Max(m_BuildingsMaxProductionRateScience, rate);
				m_BuildingsMaxCapacityScience = Mathf.Max(m_BuildingsMaxCapacityScience, capacity);
			}
		}
	}

    void LoadGameFieldConfiguration()
	{
		TextAsset data = Resources.Load("GameFieldConfiguration") as TextAsset;
		m_GameFieldConfig = CSVReader.SplitCsvGrid(data.text);
    }

    void LoadTokensSpawnConfiguration()
	{
		TextAsset data = Resources.Load("TokensSpawnConfig") as TextAsset;
		string[,] grid = CSVReader.SplitCsvGrid(data.text);
		
		// Uses the same header-row layout and loop bounds as LoadBuildingsConfiguration, but no
		// age count is derived.
		for (int j = 0; j < grid.GetUpperBound(1); ++j)
		{
			for (int i=0; i < grid.GetUpperBound(0); ++i)
			{
				if (j == 0)
				{
					m_TokensSpawnConfig [grid [i, 0]] = new List<string>();
				} else
				{
					m_TokensSpawnConfig [grid [i, 0]].Add(grid[i, j]);
				}
			}
		}
	}
}
