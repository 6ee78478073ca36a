using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An on/off button: its child "On" shows while toggled, its child "Off" otherwise. A click on the
/// button flips it.
/// </summary>
public class ToggleButton : MonoBehaviour
{
	private bool m_Toggled;

	void Awake()
	{
		Button button = GetComponent<Button>();
		if (button != null) {
			button.onClick.AddListener(() => { SetToggled(!m_Toggled); });
		}
	}

	public void SetToggled(bool toggled)
	{
		m_Toggled = toggled;

		Transform on = transform.FindChild("On");
		if (on != null) {
			on.gameObject.SetActive(toggled);
		}

		Transform off = transform.FindChild("Off");
		if (off != null) {
			off.gameObject.SetActive(!toggled);
		}
	}
}
