/*
 * Opens and closes a radial menu by playing forward or reverse animations, and syncs sound and
 * music buttons with PlayerStats whenever it is enabled.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class RadialMenu : MonoBehaviour {
    private Animator m_Animator;
    private bool m_Active;

    enum State {
        ST_IDLE,
        ST_TRANSITION
    }
    private State m_State = State.ST_IDLE;
    
    private float m_StateDuration;

    public GameObject m_SoundOnButton;
    public GameObject m_SoundOffButton;

    public GameObject m_MusicOnButton;
    public GameObject m_MusicOffButton;

    private void Start () {
        Setup ();
    }
	
	private void Update () {
    // Timer since the last toggle, capped at 1.05 seconds; after 0.67 seconds the transition is
    // treated as finished.
    m_StateDuration = Mathf.Clamp(m_StateDuration + Time.deltaTime, 0, 1.05f);
    if (m_State == State.ST_TRANSITION && m_StateDuration > 0.67f) {
      m_State = State.ST_IDLE;
    }
    // While open, any left mouse press closes the menu through ForceToggleMenu, which skips the
    // transition guard.
    if (m_Active && Input.GetMouseButtonDown(0)) {
      ForceToggleMenu();
    }
  }

    private void OnEnable() {
        Setup ();
    }
    private void OnDisable () {}

  /// <summary>
  /// Ignored during the 0.67-second transition so repeated presses cannot reverse the animation
  /// mid-play.
  /// </summary>
  public void ToggleMenu() {
    if (m_State == State.ST_TRANSITION) {
      return;
    }
    ForceToggleMenu();
  }
  
  public void ForceToggleMenu() {
    m_Active = !m_Active;

    if (m_Animator)
    {
      m_Animator.Play(m_Active ? "RadialMenu" : "RadialMenuReverse");
    }

    m_State = State.ST_TRANSITION;
    m_StateDuration = 0.0f;
  }
    private void Setup () {
        m_Active = false;
        m_Animator = GetComponent<Animator>();
        if (m_Animator)
        {
            // Jumps to the end of the reverse clip (layer 0, normalized time 1) so the menu starts
            // visibly closed without playing an animation.
            m_Animator.Play("RadialMenuReverse", 0, 1.0f);
        }

        // Each on/off pair shows exactly one button, matching the current setting.
        if (m_SoundOnButton != null) {
          m_SoundOnButton.SetActive(PlayerStats.Instance.SoundEnabled);
        }
        if (m_SoundOffButton != null) {
          m_SoundOffButton.SetActive(!PlayerStats.Instance.SoundEnabled);
        }
        if (m_MusicOnButton != null) {
          m_MusicOnButton.SetActive(PlayerStats.Instance.MusicEnabled);
        }
        if (m_MusicOffButton != null) {
          m_MusicOffButton.SetActive(!PlayerStats.Instance.MusicEnabled);
        }
    }
}
