/*
 * Handles main-menu button clicks: it shows and hides the options, quit and how-to-play windows,
 * flips the sound and music flags on PlayerStats, forwards social actions to SocialUtils and
 * starts or resumes play. The session-in-progress flag comes from PlayerStats and counts as false
 * when that instance is null. It decides which of Play, Restart and Continue are shown, and
 * whether PlayGame restores a level or starts a new one.
 */
using UnityEngine;

public class MainMenuUIController : MonoBehaviour
{
	public GameObject m_OptionsWindow;
	public GameObject m_OptionsWindowSoundButton;
	public GameObject m_OptionsWindowMusicButton;
	public GameObject m_QuitWindow;
	public GameObject m_HowToPlayWindow;
	public GameObject m_PlayButton;
	public GameObject m_RestartButton;
	public GameObject m_ContinueButton;

	/// <summary>
	/// Awake and OnEnable both refresh the buttons, so they match the session state on first load
	/// and each time the menu is re-enabled.
	/// </summary>
	void Awake()
	{
		OnActive();
	}

	void OnEnable()
	{
		OnActive();
	}

	void OnActive()
	{
		bool sessionInProgress = PlayerStats.Instance != null ? PlayerStats.Instance.SessionInProgress : false;
		m_PlayButton.SetActive(!sessionInProgress);
		m_RestartButton.SetActive(sessionInProgress);
		m_ContinueButton.SetActive(sessionInProgress);
	}

	public void PlayGame()
	{
		bool sessionInProgress = PlayerStats.Instance != null ? PlayerStats.Instance.SessionInProgress : false;
		if (sessionInProgress)
		{
			Glue.Instance.m_GameStateObject.SetActive(true);
			Glue.Instance.m_MainMenuStateObject.SetActive(false);
			Match3.Instance.RestoreLevel();
		}
		else
		{
			Glue.Instance.m_GameStateObject.SetActive(true);
			Glue.Instance.m_MainMenuStateObject.SetActive(false);
			Match3.Instance.StartLevel();
		}
	}
	
	public void ShowOptionsWindow()
	{
		m_OptionsWindow.SetActive(true);
		
		// Syncs the toggle visuals to the stored flags, because ToggleSound and ToggleMusic change
		// only the PlayerStats values.
		m_OptionsWindowSoundButton.GetComponent<ToggleButton>().SetToggled(PlayerStats.Instance.SoundEnabled);
		m_OptionsWindowMusicButton.GetComponent<ToggleButton>().SetToggled(PlayerStats.Instance.MusicEnabled);
	}
	
	public void ShowQuitWindow()
	{
		m_QuitWindow.SetActive(true);
	}

	public void ShowHowToPlayWindow()
	{
		m_HowToPlayWindow.SetActive(true);
		m_HowToPlayWindow.transform.FindChild("ScrollView").gameObject.GetComponent<ScrollRectSnap>().OpenAtPage(0);
	}
	
	public void HideOptionsWindow()
	{
		m_OptionsWindow.SetActive(false);
		// Sound and music choices are saved here when the window closes; the toggle handlers do
		// not save them.
		PlayerStats.Instance.SerializeData();
	}
	
	public void HideQuitWindow()
	{
		m_QuitWindow.SetActive(false);
	}

	public void HideHowToPlayWindow()
	{
		m_HowToPlayWindow.SetActive(false);
	}

	public void ToggleSound()
	{
		PlayerStats.Instance.SoundEnabled = !PlayerStats.Instance.SoundEnabled;
	}
	
	public void ToggleMusic()
	{
		PlayerStats.Instance.MusicEnabled = !PlayerStats.Instance.MusicEnabled;
	}
	
	public void RateApp()
	{
		SocialUtils.Instance.RateApp();
	}

	public void ShowLeaderboard()
	{
		SocialUtils.Instance.ShowLeaderboard();
	}
	
	public void ShareResults()
	{
		SocialUtils.Instance.ShareResult(1000);
	}

	public void FacebookLike()
	{
		SocialUtils.Instance.FacebookLike();
	}

	public void ShowAchievements()
	{
		SocialUtils.Instance.ShowAchievementsUI();
	}
}
