using UnityEngine;

/// <summary>
/// A paged scroll view (the how-to-play pages): the pages are the children of m_Content, which
/// moves so that the page shown stands where the first one stands. A horizontal drag while the
/// view is shown turns to the next or the previous page; ScrollViewPageIndicator follows the page
/// shown.
/// </summary>
public class ScrollRectSnap : MonoBehaviour
{
	public Transform m_Content;

	private int m_CurrentPage = 0;
	private bool m_MouseDown = false;
	private Vector3 m_MousePressPosition;

	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			m_MousePressPosition = Input.mousePosition;
			m_MouseDown = true;
		}

		if (m_MouseDown && Input.GetMouseButtonUp(0))
		{
			m_MouseDown = false;
			Vector3 delta = Input.mousePosition - m_MousePressPosition;
			if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
			{
				// dragging to the left brings the next page in
				OpenAtPage(Mathf.Max(0, Mathf.Min(m_CurrentPage + (delta.x < 0 ? 1 : -1), m_Content.childCount - 1)));
			}
		}
	}

	public void OpenAtPage(int page)
	{
		// a press made before the view was shown is no drag across it
		m_MouseDown = false;
		m_CurrentPage = page;
		Vector3 contentPosition = m_Content.localPosition;
		m_Content.localPosition = new Vector3(-m_Content.GetChild(page).localPosition.x, contentPosition.y, contentPosition.z);
	}

	public int CurrentPage()
	{
		return m_CurrentPage;
	}
}
