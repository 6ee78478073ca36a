/*
 * Sets an AudioSource's volume each frame from the player's sound or music setting. A static pause
 * flag, shared by every instance, silences all of them.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioVolumeController : MonoBehaviour
{
	public enum Type
	{
		T_SOUND,
		T_MUSIC,
	}

	private AudioSource m_AudioSource;
	public Type m_Type;
	private float m_OriginVolume = 1;
	private static bool m_Paused = false;

	void Awake()
	{
		m_AudioSource = gameObject.GetComponent<AudioSource>();
		m_OriginVolume = m_AudioSource.volume;
	}

	void OnEnable()
	{
		if (m_Type == Type.T_MUSIC)
		{
			// Music starts silent on enable so that it fades in.
			m_AudioSource.volume = 0;
		}
	}

	public static void PauseAudio()
	{
		m_Paused = true;
	}

	public static void ResumeAudio()
	{
		m_Paused = false;
	}

	void Update()
	{
		if (m_Paused)
		{
			m_AudioSource.volume = 0;
			return;
		}

		if (PlayerStats.Instance != null)
		{
			if (m_Type == Type.T_SOUND)
			{
				m_AudioSource.volume = PlayerStats.Instance.SoundEnabled ? m_OriginVolume : 0;
			}
			else 
			{
				var targetVolume = PlayerStats.Instance.MusicEnabled ? m_OriginVolume : 0;
				// Music closes a deltaTime fraction of the gap each frame; at 60 fps that is about
				// 1/60 of the remaining difference.
				m_AudioSource.volume += (targetVolume - m_AudioSource.volume) * Time.deltaTime;
			}
		}
	}
}
