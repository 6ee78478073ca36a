/*
 * Each frame, sets the attached orthographic camera's size from the narrow or wide value for the
 * current screen type. In portrait it divides by the aspect, so the visible width stays twice the
 * target. For example, 5 at 1080x1920 becomes 8.89.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class CameraFit : MonoBehaviour {

	public float m_NarrowScreenSize = 0;
	public float m_WideScreenSize = 0;
	private Camera m_Camera = null;
	
	// Use this for initialization
	void Start () {
		m_Camera = this.GetComponent<Camera> ();
	}
	
	// Update is called once per frame
	void Update () {
		GameConfiguration.ScreenType current = GameConfiguration.Instance.GetScreenType();
		float screenRatio = (float)Screen.width / Screen.height;
		float targetCameraSize = (current == GameConfiguration.ScreenType.ST_NARROW_SCREEN) ? m_NarrowScreenSize : m_WideScreenSize;
		if (screenRatio < 1f)
		{
			m_Camera.orthographicSize = targetCameraSize / screenRatio;
		}
		else
		{
			m_Camera.orthographicSize = targetCameraSize;
		}
	}

	/// <summary>
	/// Screen pixels per world unit.
	/// </summary>
	public float GetScale() {
		// Orthographic size is half the visible height; for example, 1920 / (2 × 8.89) = 108.
		return Screen.height / (2.0f * m_Camera.orthographicSize);
	}
}
