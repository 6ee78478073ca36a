/*
 * Each frame, sets the sibling CanvasScaler's reference resolution to the phone or tablet value.
 * The device type comes from GameConfiguration unless m_DeviceType overrides it. GetScale then
 * reports screen pixels per reference pixel.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasScaler))]
[ExecuteInEditMode]
public class CanvasScalerExt : MonoBehaviour {

	public Vector2 m_PhoneReferenceResolution = new Vector2 (1536, 2918);
	public Vector2 m_TabletReferenceResolution = new Vector2 (2042, 3880);

	public GameConfiguration.DeviceType m_DeviceType = GameConfiguration.DeviceType.DT_DEFAULT;
	
	// Component
	private CanvasScaler m_CanvasScaler = null;
	
	// Use this for initialization
	void Start () {
		m_CanvasScaler = this.GetComponent<CanvasScaler>();
	}
	
	// Update is called once per frame
	void Update () {
		GameConfiguration.DeviceType current = GameConfiguration.DeviceType.DT_PHONE;
		// DT_DEFAULT defers to the detected device; any type other than DT_PHONE gets the tablet
		// resolution.
		if (m_DeviceType == GameConfiguration.DeviceType.DT_DEFAULT)
		{
			current = GameConfiguration.Instance.GetDeviceType();
		}
		else
		{
			current = m_DeviceType;
		}
		m_CanvasScaler.referenceResolution = (current == GameConfiguration.DeviceType.DT_PHONE) ? m_PhoneReferenceResolution : m_TabletReferenceResolution;
		
	}

	/// <summary>
	/// Screen pixels per reference pixel, on each axis.
	/// </summary>
	public Vector2 GetScale() {
		Vector2 reference = m_CanvasScaler.referenceResolution;
		// For example, a 1080x1920 screen against the phone reference gives about (0.703, 0.658).
		return new Vector2(Screen.width / reference.x, Screen.height / reference.y);
	}
}
