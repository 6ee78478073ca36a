using UnityEngine;

/// <summary>
/// A paged scroll view (the how-to-play pages): it keeps the page shown, which
/// ScrollViewPageIndicator follows.
/// </summary>
public class ScrollRectSnap : MonoBehaviour
{
	private int m_CurrentPage = 0;

	public void OpenAtPage(int page)
	{
		m_CurrentPage = page;
	}

	public int CurrentPage()
	{
		return m_CurrentPage;
	}
}
