using System.Collections;
using UnityEngine;

/// <summary>
/// A short cover shown over each switch between the map and gameplay. Its object lives outside the
/// state objects, so switching them does not hide it.
/// </summary>
public class TransitionScreen : MonoBehaviour
{
	public float m_Duration = 0.5f;

	/// <summary>
	/// Shows the cover and hides it again after m_Duration seconds.
	/// </summary>
	public void Enable()
	{
		gameObject.SetActive(true);
		StartCoroutine(HideAfterDelay());
	}

	IEnumerator HideAfterDelay()
	{
		yield return new WaitForSeconds(m_Duration);
		gameObject.SetActive(false);
	}
}
