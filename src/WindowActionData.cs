using UnityEngine;

/// <summary>
/// A shown modal window with the flag it was shown with; compares with the window's GameObject.
/// </summary>
public class WindowActionData
{
	public GameObject	m_Window;
	public bool			m_Flag;

	public WindowActionData(GameObject window, bool flag)
	{
		m_Window	= window;
		m_Flag		= flag;
	}

	public static bool operator ==(WindowActionData data, GameObject window)
	{
		if (ReferenceEquals(data, null))
			return ReferenceEquals(window, null);

		return !ReferenceEquals(window, null) && ReferenceEquals(data.m_Window, window);
	}

	public static bool operator !=(WindowActionData data, GameObject window)
	{
		return !(data == window);
	}
}
