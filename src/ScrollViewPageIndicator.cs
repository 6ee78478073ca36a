/*
 * Moves this object onto the indicator matching the snapped scroll view's current page each frame.
 */
using UnityEngine;

public class ScrollViewPageIndicator : MonoBehaviour {
    public GameObject m_ScrollRect;
    public GameObject[] m_PageIndicators;

    private ScrollRectSnap m_ScrollRectSnap;

    private void Update() {
      if (m_ScrollRectSnap == null) {
        m_ScrollRectSnap = m_ScrollRect.GetComponent<ScrollRectSnap>();
      }

      // A page index at or beyond the indicator count leaves the position unchanged.
      int currentPage = m_ScrollRectSnap.CurrentPage();
      if (currentPage < m_PageIndicators.Length) {
        transform.position = m_PageIndicators[currentPage].transform.position;
      }
    }
}
