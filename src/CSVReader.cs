/*
 * Splits CSV text into a grid indexed [column, row], using a regex to split each line into fields
 * and reducing doubled quotes to single quotes. Each line is split twice, once to find the widest
 * row and once to fill the grid.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System.Linq;

public class CSVReader {
	private static System.Func<System.Text.RegularExpressions.Match, string> rw;
	
	//CSV Splitters
	public static string[,] SplitCsvGrid(string csvText) {
		string[] lines = csvText.Split("\n"[0]);
// finds the max width of row
		int width = 0;
		for (int i = 0; i < lines.Length; i++) {
			string[] row = SplitCsvLine(lines[i]);
			width = Mathf.Max(width, row.Length);
		}
		// creates new 2D string grid to output to
		string[,] outputGrid = new string[width + 1, lines.Length + 1];
		for (int y = 0; y < lines.Length; y++) {
			string[] row = SplitCsvLine(lines[y]);
			for (int x = 0; x < row.Length; x++) {
				outputGrid[x, y] = row[x];
				
	// Replaces "" with " in the output.
				outputGrid[x, y] = outputGrid[x, y].Replace("\"\"", "\"");
			}
		}
		return outputGrid;
	}
	
	public static string[] SplitCsvLine(string line) {
		// Each match is one field plus an optional trailing comma. With ExplicitCapture only the
		// named group x is captured, so Groups[1] is x. For example, 1,"say ""hi""",3 gives 1, say
		// ""hi"" and 3.
		return (from System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(line,
			@"(((?<x>(?=[,\r\n]+))|""(?<x>([^""]|"""")+)""|(?<x>[^,\r\n]+)),?)",
			System.Text.RegularExpressions.RegexOptions.ExplicitCapture) 
			select m.Groups[1].Value).ToArray();
	}
}
