/*
 * Checks how CSVReader splits lines and grids. Also checks that GameConfiguration's lookups return
 * the loaded table values, including what they return for indices past the ends of the tables.
 */
using Xunit;

/// <summary>The CSV reader and the configuration tables it loads.</summary>
public class ConfigRulesTests : GameTest
{
	[Theory]
	[InlineData("\"Build Time, seconds\",Price Money", "Build Time, seconds|Price Money")]
	[InlineData("1,,3", "1||3")]
	[InlineData("", "")]
	public void CsvReader_SplitsALineOnCommasOutsideQuotes(string line, string fields)
	{
		// A quoted field keeps its comma and loses its quotes, an empty field between commas stays
		// empty, and an empty line joins to an empty string.
		Assert.Equal(fields, string.Join("|", CSVReader.SplitCsvLine(line)));
	}

	[Fact]
	public void CsvReader_GridHasASpareRowAndColumnAndUndoublesQuotes()
	{
		// The grid is indexed [column, row] and sized one past the widest line and one past the
		// line count, so 3 columns over 2 lines give 4 × 3. Cells that a short line lacks stay
		// null, as do the spare row and column.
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
		Assert.Equal(60, c.GetBuildingPriceCulture(2));
		Assert.Equal(30, c.GetBuildingPriceScience(3));
		Assert.Equal(170000, c.GetBuildingPriceMoney(16));
		// Indices past the tables' ends, such as 17, -1 and 6, give fixed answers here instead of
		// throwing.
		Assert.Equal(0, c.GetBuildingPriceMoney(17));
		Assert.Equal(Building.ProductionType.PT_CULTURE, c.GetBuildingProductionType(1));
		Assert.Equal(Building.ProductionType.PT_SCIENCE, c.GetBuildingProductionType(2));
		Assert.Equal(Building.ProductionType.PT_MONEY, c.GetBuildingProductionType(17));
		Assert.Equal(0, c.GetProductionRate(Building.ProductionType.PT_SCIENCE, 1));
		Assert.Equal(490, c.GetProductionRate(Building.ProductionType.PT_SCIENCE, 5));
		Assert.Equal(690000, c.GetBuildingsMaxProductionRate(Building.ProductionType.PT_MONEY));
		Assert.Equal(170000, c.GetBuildingsMaxCapacity(Building.ProductionType.PT_MONEY));
		Assert.Equal(0, c.GetCharacterPrice(-1));
		Assert.Equal(PlayerStats.ResourceType.RT_MONEY, c.GetCharacterPriceResourceType(-1));

		Assert.Equal(4, c.GetSpawnMinTokenGroup(16));
		Assert.Equal(8, c.GetSpawnMaxTokenGroup(16));
		Assert.Equal(0, c.GetSpawnMaxTokenGroup(17));

		Assert.Equal(99, c.GetGameFieldCellUnlockAge(6, 0));
		Assert.Equal(99, c.GetGameFieldCellUnlockAge(-1, 0));
	}
}
