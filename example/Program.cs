using System;
using System.IO;

/// <summary>
/// Starts the game in the console: saves go to SAVE_DIR (default ./save), commands come one a line
/// from standard input, and the screen is printed after each; the end of input quits.
/// </summary>
public static class Program
{
	public static void Main()
	{
		string saveDir = Environment.GetEnvironmentVariable("SAVE_DIR");
		if (string.IsNullOrEmpty(saveDir))
			saveDir = Path.Combine(Directory.GetCurrentDirectory(), "save");

		ExampleSession session = new ExampleSession(saveDir);
		Console.Write(session.Screen());

		string line;
		while (!session.Ended && (line = Console.ReadLine()) != null)
		{
			if (Console.IsInputRedirected)
				Console.WriteLine("> " + line);
			if (session.Run(line) && !session.Ended)
				Console.Write(session.Screen());
		}
		if (!session.Ended)
			session.Run("quit");
	}
}
