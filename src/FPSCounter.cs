/*
 * Averages the frame rate over windows of about 0.25 s and writes it to the Text on the same
 * object. The static flag decides at Start whether that object is shown; hiding it also stops this
 * Update.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSCounter : MonoBehaviour {
	
	static bool m_ShowFps = false;
	
	private const float m_UpdateInterval = 0.25f;
	private Text m_UIText;
	private int m_FramesCount;
	private float m_AccumTime;
	private float m_FPS;
	
	void Start()
	{	
		m_UIText = GetComponent<Text>();
		if (m_UIText != null)
		{
			m_UIText.gameObject.SetActive(m_ShowFps);
		}
	}
	
    void Update() 
	{
		m_AccumTime += Time.deltaTime;
		m_FramesCount++;
		if (m_AccumTime > m_UpdateInterval) 
		{
			// For example, 20 frames over 0.3 s gives 66.67 FPS.
			m_FPS = 1f * m_FramesCount / m_AccumTime;
			m_AccumTime = 0f;
			m_FramesCount = 0;
			m_UIText.text = string.Format("FPS: {0:F2}", m_FPS);
			if (m_FPS < 30f)
			{
				m_UIText.material.color = Color.red;
			}
			else if (m_FPS < 60f)
			{
				m_UIText.material.color = Color.yellow;
			}
			else
			{
				m_UIText.material.color = Color.green;
			}
			m_UIText.material.color = Color.white;
		}         
	}
}
