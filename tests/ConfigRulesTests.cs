using Xunit;

/// <summary>The CSV reader and the configuration tables it loads.</summary>
public class ConfigRulesTests : GameTest
{
	[Theory]
	[InlineData("a,b,c", "a|b|c")]
	[InlineData("\"Build Time, seconds\",Price Money", "Build Time, seconds|Price Money")]
	[InlineData("1,,3", "1||3")]
	[InlineData(",a", "|a")]
	[InlineData("", "")]
	public void CsvReader_SplitsALineOnCommasOutsideQuotes(string line, string fields)
	{
		Assert.Equal(fields, string.Join("|", CSVReader.SplitCsvLine(line)));
	}

	[Fact]
	public void CsvReader_GridHasASpareRowAndColumnAndUndoublesQuotes()
	{
		string[,] grid = CSVReader.SplitCsvGrid("a,b\n\"say \"\"hi\"\"\",c,d");

		Assert.Equal(4, grid.GetLength(0));
		Assert.Equal(3, grid.GetLength(1));
		Assert.Equal("b", grid[1, 0]);
		Assert.Equal("say \"hi\"", grid[0, 1]);
		Assert.Equal("d", grid[2, 1]);
		Assert.Null(grid[2, 0]);
		Assert.Null(grid[0, 2]);
	}

	[Fact]
	public void GameConfiguration_ReadsEveryRowAndColumnOfTheThreeTables()
	{
		GameConfiguration c = GameConfiguration.Instance;

		Assert.Equal(17, c.GetAgesCount());
		Assert.Equal(30, c.GetBuildingConstructionTime(1));
		Assert.Equal(150, c.GetBuildingPriceMoney(1));
		Assert.Equal(60, c.GetBuildingPriceCulture(2));
		Assert.Equal(30, c.GetBuildingPriceScience(3));
		Assert.Equal(170000, c.GetBuildingPriceMoney(16));
		Assert.Equal(0, c.GetBuildingPriceMoney(17));
		Assert.Equal(Building.ProductionType.PT_CULTURE, c.GetBuildingProductionType(1));
		Assert.Equal(Building.ProductionType.PT_SCIENCE, c.GetBuildingProductionType(2));
		Assert.Equal(Building.ProductionType.PT_MONEY, c.GetBuildingProductionType(17));
		Assert.Equal(60, c.GetBuildingProductionLimit(1));
		Assert.Equal(0, c.GetProductionRate(Building.ProductionType.PT_SCIENCE, 1));
		Assert.Equal(120, c.GetProductionRate(Building.ProductionType.PT_SCIENCE, 4));
		Assert.Equal(490, c.GetProductionRate(Building.ProductionType.PT_SCIENCE, 5));
		Assert.Equal(690000, c.GetBuildingsMaxProductionRate(Building.ProductionType.PT_MONEY));
		Assert.Equal(170000, c.GetBuildingsMaxCapacity(Building.ProductionType.PT_MONEY));
		Assert.Equal(920000, c.GetMoneyGlobalLimit(16));
		Assert.Equal(180000, c.GetCultureGlobalLimit(16));
		Assert.Equal(110000, c.GetScienceGlobalLimit(16));
		Assert.Equal(310, c.GetEnergyGlobalLimit(16));
		Assert.Equal(92000, c.GetCharacterPrice(16));
		Assert.Equal(0, c.GetCharacterPrice(-1));
		Assert.Equal(PlayerStats.ResourceType.RT_SCIENCE, c.GetCharacterPriceResourceType(2));
		Assert.Equal(PlayerStats.ResourceType.RT_MONEY, c.GetCharacterPriceResourceType(-1));
		Assert.Equal(12, c.GetEnergyRefillPriceCrystals());

		Assert.Equal(0, c.GetSpawnMinTokenGroup(0));
		Assert.Equal(0, c.GetSpawnMaxTokenGroup(0));
		Assert.Equal(1, c.GetSpawnMinTokenGroup(6));
		Assert.Equal(3, c.GetSpawnMaxTokenGroup(6));
		Assert.Equal(4, c.GetSpawnMinTokenGroup(16));
		Assert.Equal(8, c.GetSpawnMaxTokenGroup(16));
		Assert.Equal(0, c.GetSpawnMaxTokenGroup(17));

		Assert.Equal(5, c.GetGameFieldCellUnlockAge(0, 0));
		Assert.Equal(0, c.GetGameFieldCellUnlockAge(1, 0));
		Assert.Equal(1, c.GetGameFieldCellUnlockAge(0, 2));
		Assert.Equal(6, c.GetGameFieldCellUnlockAge(2, 5));
		Assert.Equal(8, c.GetGameFieldCellUnlockAge(5, 5));
		Assert.Equal(99, c.GetGameFieldCellUnlockAge(6, 0));
		Assert.Equal(99, c.GetGameFieldCellUnlockAge(0, 6));
		Assert.Equal(99, c.GetGameFieldCellUnlockAge(-1, 0));
	}
}
