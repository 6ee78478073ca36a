using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using Heyzap;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A test on a fresh engine and fresh game statics, as after Unity's domain reload, with its own
/// save folder; what the program prints is kept in Output.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string SaveDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	protected ExampleSession Session;

	readonly StringWriter m_Output = new StringWriter();
	readonly TextWriter m_Console = Console.Out;

	protected GameTest()
	{
		ResetStatics();
		Directory.CreateDirectory(SaveDir);
		Application.persistentDataPath = SaveDir;
		Console.SetOut(m_Output);
	}

	public void Dispose()
	{
		Console.SetOut(m_Console);
		ResetStatics();
		Directory.Delete(SaveDir, true);
	}

	protected string Output
	{
		get { return m_Output.ToString(); }
	}

	/// <summary>
	/// Forgets the scene and every singleton of the game and the stand-ins, and what the service
	/// stand-ins keep between calls.
	/// </summary>
	public static void ResetStatics()
	{
		EngineHost.Reset();
		foreach (Assembly assembly in new Assembly[] { typeof(Match3).Assembly, typeof(EngineHost).Assembly })
		{
			foreach (Type type in assembly.GetTypes())
			{
				if (type.ContainsGenericParameters)
					continue;
				foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsLiteral && !f.IsInitOnly && (f.FieldType == type || f.Name.ToLowerInvariant().EndsWith("_instance")))
						f.SetValue(null, null);
				}
			}
		}

		UnityAndroidLocalNotifications.Scheduled.Clear();
		Social.Scores.Clear();
		Social.Achievements.Clear();
		NoodleNewsClient.SupportResponses.Clear();
		NoodleNewsClient.SupportIdentifier = null;
		NoodleNewsClient.PushCampaignAvailable = false;
		NoodleNewsClient.CreativePending = false;
		UnbiasedTime.Shift = TimeSpan.Zero;
		SetStatic(typeof(NoodleNewsClient), "OnWillShowCreative", null);
		SetStatic(typeof(NoodleNewsClient), "OnDidDismissCreative", null);
		SetStatic(typeof(UnityPurchasing), "s_ApproveNextPurchase", false);
		SetStatic(typeof(HZIncentivizedAd), "s_CompletedAdQueued", false);
		SetStatic(typeof(HZIncentivizedAd), "s_Listener", null);
	}

	static void SetStatic(Type type, string name, object value)
	{
		type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
	}

	// ------------------------------------------------------------------------
	// Sessions

	protected ExampleSession Start()
	{
		Session = new ExampleSession(SaveDir);
		return Session;
	}

	/// <summary>Quits the program and starts it again on the same save.</summary>
	protected void Restart()
	{
		Run("quit");
		ResetStatics();
		Start();
	}

	/// <summary>
	/// Starts on a save where every tutorial is done, no level is in progress and the stats are as
	/// setup leaves them: on the map when map is set, else on a new random level.
	/// </summary>
	protected void StartSaved(bool map, Action<PlayerStats> setup = null)
	{
		Start();
		PlayerStats ps = PlayerStats.Instance;
		ps.GamePlayTutorialFinished = true;
		TutorialSystem tutorials = TutorialSystem.Instance;
		for (int i = 0; i < tutorials.GetTutorialsCount(); ++i)
		{
			if (tutorials.GetActiveTutorialIdx() != -1)
				tutorials.FinishTutorial(tutorials.GetActiveTutorialIdx());
			tutorials.StartTutorial(i);
			tutorials.FinishTutorial(i);
		}
		ps.GamePlayPrimaryTutorialFinished = true;
		ps.GamePlayTutorialFinished = map;
		ps.SessionInProgress = false;
		if (setup != null)
			setup(ps);
		Restart();
	}

	protected void Run(string command)
	{
		Assert.True(Session.Run(command), command);
	}

	protected void Press(string component, string method)
	{
		Run("press " + component + " " + method);
	}

	protected static PlayerStats Stats
	{
		get { return PlayerStats.Instance; }
	}

	protected static GameObject Find(string path)
	{
		return GameObject.Find(path);
	}

	/// <summary>The save's format version, the one PlayerStats writes and accepts.</summary>
	protected static int SaveVersion
	{
		get { return (int)typeof(PlayerStats).GetField("m_Version", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null); }
	}

	protected void WriteSave(PlayerStats.Data data)
	{
		using (FileStream file = File.Create(Path.Combine(SaveDir, "properties.bin")))
			new BinaryFormatter().Serialize(file, data);
	}

	protected PlayerStats.Data ReadSave()
	{
		using (FileStream file = File.OpenRead(Path.Combine(SaveDir, "properties.bin")))
			return (PlayerStats.Data)new BinaryFormatter().Deserialize(file);
	}

	protected static string TopWindow()
	{
		WindowActionData top = WindowManager.Instance.GetActiveModalWindow();
		return top != null ? top.m_Window.name : null;
	}

	// ------------------------------------------------------------------------
	// The board: one string a row j, one char a column i: '#' a hole, '.' an empty cell, '0' to
	// '9' and 'a' to 'g' the levels 0 to 16.

	static readonly string Levels = "0123456789abcdefg";

	/// <summary>Lays the given tokens on the open cells; the laid tokens count as from an earlier turn.</summary>
	protected static void SetBoard(params string[] rows)
	{
		Match3 match3 = Match3.Instance;
		PlayerStats ps = match3.PlayerStats;
		int ageId = ps.AgeId;
		ps.AgeId = 16;
		for (int j = 0; j < GameField.Height; ++j)
		{
			for (int i = 0; i < GameField.Width; ++i)
			{
				GameFieldCell cell = match3.GameField.GetCellAt(i, j);
				match3.GameFieldPool.ReleaseTokenGameObject(cell.m_Token);
				bool hole = cell.m_Hole;
				cell.Reset();
				cell.m_Hole = hole;
				int level = Levels.IndexOf(rows[j][i]);
				if (level >= 0 && !hole)
				{
					match3.GameFieldSpawner.SpawnTokenAtCell(cell, level);
					cell.m_LastActivityTurnId = -1;
				}
			}
		}
		ps.AgeId = ageId;
	}

	/// <summary>The board as the game keeps it.</summary>
	protected static string Board()
	{
		List<string> rows = new List<string>();
		for (int j = 0; j < GameField.Height; ++j)
		{
			string row = "";
			for (int i = 0; i < GameField.Width; ++i)
			{
				GameFieldCell cell = Match3.Instance.GameField.GetCellAt(i, j);
				row += cell.m_Hole ? '#' : cell.m_Token == null ? '.' : Levels[cell.m_TokenGroup];
			}
			rows.Add(row);
		}
		return string.Join("/", rows);
	}

	protected static char At(int i, int j)
	{
		return Board()[j * 7 + i];
	}

	/// <summary>The board as Screen() shows it from the token objects.</summary>
	protected string ScreenBoard()
	{
		string[] lines = Session.Screen().Split('\n');
		int top = Array.FindIndex(lines, l => l.StartsWith("     0  1  2  3  4  5"));
		List<string> rows = new List<string>();
		for (int j = 0; j < GameField.Height; ++j)
		{
			string row = "";
			string[] cells = lines[top + 1 + j].Split(' ', StringSplitOptions.RemoveEmptyEntries);
			for (int i = 1; i <= GameField.Width; ++i)
				row += cells[i] == "#" || cells[i] == "." ? cells[i][0] : Levels[int.Parse(cells[i])];
			rows.Add(row);
		}
		return string.Join("/", rows);
	}

	protected static int CountTokens()
	{
		int count = 0;
		foreach (char c in Board())
			count += Levels.IndexOf(c) >= 0 ? 1 : 0;
		return count;
	}
}
