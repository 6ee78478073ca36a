/*
 * Drives the scene built by ExampleScene as a text session: the constructor builds and loads it,
 * and Run turns one typed command into synthetic mouse, key, focus or method-call input plus fixed
 * 1/30 s frames. After most commands, Settle runs frames until the board waits for the player
 * again. Done then prints failures, with the reason left in m_Why by Fail, and closes the session
 * once EngineHost reports a quit request. Screen reads scene objects to render the state, the
 * resources, the board or buildings and the topmost window as text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part for the scene of ExampleScene: loads it, runs frames at a fixed step,
/// turns typed commands into input, and prints what the screen would show.
/// </summary>
public class ExampleSession
{
	/// <summary>
	/// Thirty frames per simulated second, so Frames(1.0f) runs 30 frames.
	/// </summary>
	public const float Step = 1.0f / 30.0f;

	/// <summary>Set once the application has quit (the quit command or Application.Quit).</summary>
	public bool Ended { get; private set; }

	/// <summary>
	/// Cleared at the start of every Run, set by Fail, and appended by Done to the "bad argument"
	/// message.
	/// </summary>
	string m_Why;

	public ExampleSession(string saveDir)
	{
		// The save directory exists before persistentDataPath points at it, and the scene is built
		// before EngineHost loads it.
		Directory.CreateDirectory(saveDir);
		Application.persistentDataPath = saveDir;
		ExampleScene.Build();
		EngineHost.LoadScene();
		Settle();
	}

	public void Frames(float seconds)
	{
		// Seconds are rounded to the nearest whole frame: 0.1 s runs 3 frames, 0.01 s rounds to 0
		// and runs none, and a zero or negative count skips the loop.
		for (int n = (int)Math.Round(seconds / Step); n > 0; --n)
			EngineHost.Frame(Step);
	}

	/// <summary>
	/// Lets at least a second pass, then runs on until the board waits for the player again, for
	/// at most five seconds in all.
	/// </summary>
	void Settle()
	{
		Frames(1.0f);
		// 4 * 30 caps the extra frames at 120, four more seconds, for a total of at most 150
		// frames. The loop stops as soon as GameFieldLogic reaches ST_WAIT_PLAYER_ACTION.
		for (int n = 0; n < 4 * 30 && Match3.Instance.GameFieldLogic.CurrentState != GameFieldLogic.LogicState.ST_WAIT_PLAYER_ACTION; ++n)
			EngineHost.Frame(Step);
	}

	/// <summary>
	/// Runs one command line; false when it is unknown or has a bad argument (it says so).
	/// </summary>
	public bool Run(string line)
	{
		// A null separator splits on any whitespace, and empty entries are dropped, so repeated
		// spaces are harmless. A blank line returns false without printing anything.
		string[] a = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0)
			return false;

		bool ok;
		m_Why = null;
		switch (a[0])
		{
			case "wait":
				float seconds = 0;
				// Only invariant-culture numbers of zero or more are accepted. "wait" returns
				// through Done directly, so it never runs Settle.
				ok = a.Length == 2 && float.TryParse(a[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds >= 0;
				if (ok)
					Frames(seconds);
				return Done(ok, line);
			case "swipe":
				ok = Swipe(a);
				break;
			case "drop":
				ok = a.Length == 3 && Drop(a[1], a[2]);
				break;
			case "tap":
				ok = a.Length == 2 && Tap(a[1]);
				break;
			case "press":
				ok = a.Length == 3 && Press(a[1], a[2]);
				break;
			case "click":
				// The rest of the trimmed line after the five letters of "click" is the object
				// path, so a path may contain spaces; "click A/B C" looks up "A/B C".
				ok = a.Length >= 2 && Click(line.Trim().Substring(5).Trim());
				break;
			case "key":
				ok = a.Length == 2 && a[1] == "escape";
				if (ok)
					EngineHost.KeyUp(KeyCode.Escape);
				break;
			case "focus":
				ok = a.Length == 2 && (a[1] == "off" || a[1] == "on");
				if (ok)
					EngineHost.Focus(a[1] == "on");
				break;
			case "quit":
				// Quit returns without calling Done, so nothing is printed.
				Quit();
				return true;
			default:
				Console.WriteLine("unknown command: " + a[0]);
				return false;
		}

		// Once the application has asked to quit, no more frames are run.
		if (ok && !EngineHost.QuitRequested)
			Settle();
		return Done(ok, line);
	}

	bool Done(bool ok, string line)
	{
		if (!ok)
			Console.WriteLine("bad argument: " + line.Trim() + (m_Why != null ? " (" + m_Why + ")" : ""));
		// The Ended check makes sure this path calls EngineHost.Quit only once.
		if (EngineHost.QuitRequested && !Ended)
			Quit();
		return ok;
	}

	void Quit()
	{
		EngineHost.Quit();
		Ended = true;
	}

	bool Swipe(string[] a)
	{
		int i, j;
		if (a.Length != 4 || !Cell(a[1], a[2], out i, out j))
			return false;

		Vector3 dir;
		switch (a[3])
		{
			case "left":	dir = new Vector3(-1, 0, 0);	break;
			case "right":	dir = new Vector3(1, 0, 0);		break;
			case "up":		dir = new Vector3(0, 1, 0);		break;
			case "down":	dir = new Vector3(0, -1, 0);	break;
			default:		return false;
		}
		Vector3 from = Match3.Instance.GameField.GetCellPosition(i, j);
		// The drag ends one cell size away from the centre of cell (i, j), where "up" is +y in
		// world space.
		Drag(from, from + dir * Match3.Instance.GameField.m_CellSize);
		return true;
	}

	bool Drop(string si, string sj)
	{
		int i, j;
		if (!Cell(si, sj, out i, out j))
			return false;
		// A drop is a drag from the warehouse's world position to the centre of the target cell.
		Drag(Glue.Instance.m_Warehouse.transform.position, Match3.Instance.GameField.GetCellPosition(i, j));
		return true;
	}

	bool Tap(string sn)
	{
		int n;
		// A non-numeric index, or one for which GetBuildingByIdx returns null, fails. Dragging
		// from a point to the same point is a press and release in place.
		Building building = int.TryParse(sn, out n) ? MapStateController.Instance.GetBuildingByIdx(n) : null;
		if (building == null)
			return false;
		Vector3 p = building.RootGO.transform.position;
		Drag(p, p);
		return true;
	}

	static bool Cell(string si, string sj, out int i, out int j)
	{
		// j needs a value even when parsing i fails and the rest is short-circuited, since an out
		// parameter must be assigned; i is always set by TryParse.
		j = -1;
		return int.TryParse(si, out i) && int.TryParse(sj, out j) && i >= 0 && i < GameField.Width && j >= 0 && j < GameField.Height;
	}

	/// <summary>Press at one world point, move in a few frames, release at the other.</summary>
	void Drag(Vector3 fromWorld, Vector3 toWorld)
	{
		// Each drag takes five frames: the press, three moves at one third, two thirds and all of
		// the way, then the release.
		Vector3 from = Camera.main.WorldToScreenPoint(fromWorld);
		Vector3 to = Camera.main.WorldToScreenPoint(toWorld);
		EngineHost.MouseDown(from);
		EngineHost.Frame(Step);
		for (int k = 1; k <= 3; ++k)
		{
			EngineHost.MouseMove(Vector3.Lerp(from, to, k / 3.0f));
			EngineHost.Frame(Step);
		}
		EngineHost.MouseUp(to);
		EngineHost.Frame(Step);
	}

	/// <summary>What a button's On Click does: a public parameterless method of an active component.</summary>
	bool Press(string component, string method)
	{
		// The type is looked up by its full name in the game's own assembly, and only
		// MonoBehaviour types are searched for, through FindObjectOfType.
		Type type = typeof(Match3).Assembly.GetType(component);
		object target = (type != null && typeof(MonoBehaviour).IsAssignableFrom(type)) ? UnityEngine.Object.FindObjectOfType(type) : null;
		if (target == null)
			return Fail("no active " + component);
		MethodInfo m = type.GetMethod(method, BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
		if (m == null)
			return Fail(component + " has no public method " + method + "()");
		try
		{
			// An exception thrown by the called method is printed, but the command still counts as
			// done, and Settle still runs.
			m.Invoke(target, null);
		}
		catch (TargetInvocationException e)
		{
			Console.WriteLine(e.InnerException);
		}
		return true;
	}

	bool Fail(string why)
	{
		m_Why = why;
		return false;
	}

	bool Click(string path)
	{
		// GameObject.Find only sees active objects, so the path of a hidden button fails here. A
		// button that is found but not interactable is only reported, and the command still counts
		// as done.
		GameObject go = GameObject.Find(path);
		Button button = go != null ? go.GetComponent<Button>() : null;
		if (button == null)
			return Fail("no button shown there");
		if (button.interactable)
			button.onClick.Invoke();
		else
			Console.WriteLine(path + " is not interactable");
		return true;
	}

	// ------------------------------------------------------------------------

	/// <summary>What the screen would show, read from the scene's objects.</summary>
	public string Screen()
	{
		StringBuilder sb = new StringBuilder();
		// The header checks the main menu first: while its root is active the screen reads "main
		// menu", whatever AppStateController says.
		bool map = AppStateController.Instance.CurrentState() == AppStateController.State.ST_MAP;
		WindowActionData top = WindowManager.Instance.GetActiveModalWindow();
		int tutorial = TutorialSystem.Instance.GetActiveTutorialIdx();

		sb.AppendFormat("== {0} | window: {1} | tutorial: {2}",
			Glue.Instance.m_MainMenuStateObject.activeSelf ? "main menu" : map ? "map" : "gameplay",
			top != null ? top.m_Window.name : "none",
			tutorial == -1 ? "none" : tutorial.ToString());
		foreach (GameObject hint in TutorialSystem.Instance.m_Hints)
			if (hint.activeInHierarchy)
				sb.Append(" [" + hint.name + "]");
		sb.AppendLine(" ==");

		if (map)
			MapScreen(sb);
		else
			BoardScreen(sb);

		// For the how-to-play window, CurrentPage is zero-based, so one is added for display.
		if (top != null && top.m_Window.name == "HowToPlayWindow")
		{
			ScrollRectSnap pages = top.m_Window.transform.FindChild("ScrollView").GetComponent<ScrollRectSnap>();
			sb.AppendFormat("  page {0} of {1}\n", pages.CurrentPage() + 1, pages.m_Content.childCount);
		}
		string texts = top != null ? Texts(top.m_Window.transform) : "";
		if (texts.Length > 0)
			sb.AppendLine("  " + texts);
		return sb.ToString();
	}

	void BoardScreen(StringBuilder sb)
	{
		InGameUIController ui = InGameUIController.Instance;
		if (ui.m_HUD.activeInHierarchy)
			sb.AppendFormat("Energy {0} {1} | Money {2} {3} | Culture {4} {5} | Science {6} {7} | Crystals {8} | Scores {9} {10}\n",
				Text(ui.m_EnergyObject), ui.m_EnergyGlobalLimitText.text, Text(ui.m_MoneyObject), ui.m_MoneyGlobalLimitText.text,
				Text(ui.m_CultureObject), ui.m_CultureGlobalLimitText.text, Text(ui.m_ScienceObject), ui.m_ScienceGlobalLimitText.text,
				Text(ui.m_CrystalsObject), Text(ui.m_ScoresObject), ui.m_BestScoresObject.GetComponent<Text>().text);

		Match3 match3 = Match3.Instance;
		// The grid is indexed [column, row]: an active tile prints ".", an inactive one "#", and
		// an active token on a cell overwrites that cell with its level.
		string[,] board = new string[GameField.Width, GameField.Height];
		for (int j = 0; j < GameField.Height; ++j)
			for (int i = 0; i < GameField.Width; ++i)
				board[i, j] = match3.m_GameFieldGO.transform.FindChild(string.Format("Tile_{0}_{1}", i, j)).gameObject.activeSelf ? "." : "#";
		Transform tokens = match3.m_GameFieldTokensGO.transform;
		for (int k = 0; k < tokens.childCount; ++k)
		{
			GameObject token = tokens.GetChild(k).gameObject;
			// Tokens whose position maps to no cell, or that are inactive, are left off the grid.
			GameFieldCell cell = match3.GameField.GetCellByWorldPosition(token.transform.position);
			if (token.activeSelf && cell != null)
				board[cell.m_IJ.x, cell.m_IJ.y] = Level(token.name).ToString();
		}

		sb.AppendLine("     0  1  2  3  4  5");
		for (int j = 0; j < GameField.Height; ++j)
		{
			sb.Append("  " + j);
			for (int i = 0; i < GameField.Width; ++i)
				sb.Append(board[i, j].PadLeft(3));
			sb.AppendLine();
		}
		sb.AppendLine("reserve: " + Reserve());
		if (ui.m_RadialMenu.activeInHierarchy)
			sb.AppendFormat("radial menu {0}: {1}\n", ui.m_RadialMenu.GetComponent<Animator>().CurrentStateName == "RadialMenu" ? "open" : "closed", ShownChildren(ui.m_RadialMenu.transform));
	}

	static string Reserve()
	{
		Transform slot = Glue.Instance.m_Warehouse.transform;
		for (int k = 0; k < slot.childCount; ++k)
		{
			GameObject child = slot.GetChild(k).gameObject;
			if (child.activeSelf)
				return child.name == "Ufo" ? "UFO" : "character " + Level(child.name);
		}
		return "empty";
	}

	void MapScreen(StringBuilder sb)
	{
		MapUIController ui = MapUIController.Instance;
		sb.AppendFormat("Money {0} {1} | Culture {2} {3} | Science {4} {5} | Crystals {6} | map at {7:0.00}\n",
			Text(ui.m_MoneyValue), ui.m_MoneyMaxValue.text, Text(ui.m_CultureValue), ui.m_CultureMaxValue.text,
			Text(ui.m_ScienceValue), ui.m_ScienceMaxValue.text, Text(ui.m_CrystalsValue),
			Glue.Instance.m_MapBkgContainer.transform.localPosition.x);

		MapStateController map = MapStateController.Instance;
		List<string> buildings = new List<string>();
		for (int i = 0; i < map.GetBuildingsCount(); ++i)
		{
			Building b = map.GetBuildingByIdx(i);
			// Substring(3) drops the state's three-character prefix, so ST_PRODUCTION prints as
			// "production". The current building gets a leading "*", giving lines such as "*2
			// production 5/10".
			string s = (i == map.GetCurrentBuildingId() ? "*" : "") + i + " " + b.CurrentState.ToString().Substring(3).ToLowerInvariant();
			if (b.CurrentState == Building.State.ST_PRODUCTION)
				s += string.Format(" {0}/{1}", b.ResourceQuantity, b.GetCurrentLevelInfo().Capacity);
			else if (b.CurrentState == Building.State.ST_CONSTRUCTING || b.CurrentState == Building.State.ST_UPGRADING)
				s += string.Format(" {0:0}s", b.GetOperationTimerRemainingTime());
			buildings.Add(s);
		}
		sb.AppendLine("buildings: " + string.Join(", ", buildings));

		foreach (GameObject menu in new GameObject[] { ui.m_BuildingMenuTypeA, ui.m_BuildingMenuTypeB, ui.m_BuildingMenuTypeC, ui.m_BuildingMenuTypeD })
			if (menu.activeSelf)
				sb.AppendLine(menu.name + ": " + Texts(menu.transform));
	}

	/// <summary>
	/// The shown texts and buttons under a window, each by the end of its path. A button shows its
	/// label, or without one the children it shows, and "(off)" when it is not interactable.
	/// </summary>
	static string Texts(Transform root)
	{
		List<string> texts = new List<string>();
		AddTexts(root, "", texts);
		return string.Join(" | ", texts);
	}

	static void AddTexts(Transform parent, string path, List<string> texts)
	{
		for (int k = 0; k < parent.childCount; ++k)
		{
			Transform child = parent.GetChild(k);
			// Inactive children and everything below them are skipped, which keeps hidden
			// sub-windows out of the text.
			if (!child.gameObject.activeSelf)
				continue;
			string childPath = path + "/" + child.name;
			string[] parts = childPath.Split('/');
			// Only the last three path parts are kept. childPath starts with "/", so parts[0] is
			// empty and skipped: "/A/B/C/D" gives "B/C/D", and "/A" gives "A".
			string name = string.Join("/", parts, Math.Max(1, parts.Length - 3), Math.Min(3, parts.Length - 1));
			Button button = child.GetComponent<Button>();
			Text text = child.GetComponent<Text>();
			if (button != null)
			{
				Transform label = child.FindChild("Text");
				string value = label != null ? (label.gameObject.activeSelf ? label.GetComponent<Text>().text : "") : ShownChildren(child);
				texts.Add(name + (value.Length > 0 ? "=" + value : "") + (button.interactable ? "" : " (off)"));
				continue;
			}
			// An empty Text adds no entry, but the recursion below still runs.
			if (text != null && text.text.Length > 0)
				texts.Add(name + "=" + text.text);
			AddTexts(child, childPath, texts);
		}
	}

	static string ShownChildren(Transform parent)
	{
		List<string> names = new List<string>();
		for (int k = 0; k < parent.childCount; ++k)
			if (parent.GetChild(k).gameObject.activeSelf)
				names.Add(parent.GetChild(k).name);
		return string.Join(",", names);
	}

	static string Text(Component label)
	{
		return label.GetComponent<Text>().text;
	}

	/// <summary>The token level in a token's name, e.g. "Token12(Clone)" gives 12.</summary>
	static int Level(string name)
	{
		// The first five characters, "Token", are skipped and the digits that follow are read. A
		// name with no digits there makes int.Parse fail.
		return int.Parse(new string(name.Substring(5).TakeWhile(char.IsDigit).ToArray()));
	}
}
