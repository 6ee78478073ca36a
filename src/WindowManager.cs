using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the shown modal windows, the newest on top.
/// </summary>
public class WindowManager
{
	private static WindowManager m_Instance;

	List<WindowActionData> m_Windows = new List<WindowActionData>();

	public static WindowManager Instance
	{
		get
		{
			if (m_Instance == null)
				m_Instance = new WindowManager();

			return m_Instance;
		}
	}

	/// <summary>
	/// A window shown again moves to the top.
	/// </summary>
	public void OnModalWindowShow(GameObject window, bool flag)
	{
		OnModalWindowHide(window);
		m_Windows.Add(new WindowActionData(window, flag));
	}

	public void OnModalWindowHide(GameObject window)
	{
		m_Windows.RemoveAll(data => data == window);
	}

	/// <summary>
	/// The top window, or null when none is shown.
	/// </summary>
	public WindowActionData GetActiveModalWindow()
	{
		return m_Windows.Count > 0 ? m_Windows[m_Windows.Count - 1] : null;
	}
}
