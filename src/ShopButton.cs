/*
 * Sets a button's particle rate and repeated animation from the game field's empty-cell count.
 * Start stores the effect's authored emission rate and silences the effect. Each frame, Update
 * re-reads the count to choose a replay interval and an emission rate, and replays an animation
 * once its timer reaches that interval.
 */
using UnityEngine;

public class ShopButton : MonoBehaviour
{
    public ParticleSystem m_FX;
    public Animator m_ButtonAnimator;
    float m_ElapsedTime;
    float m_InitialEmissionRate;
    float m_Interval;

    //////////////////////////////////////////////////////////////////
	void Start ()
    {
        ParticleSystem.EmissionModule l_EmissionModule = m_FX.emission;

        ParticleSystem.MinMaxCurve l_MinMaxCurve = l_EmissionModule.rate;
        // This authored maximum is restored as the full rate when fewer than 3 cells are empty.
        m_InitialEmissionRate = l_MinMaxCurve.constantMax;        

        l_MinMaxCurve.constantMin = 0.0f;
        l_MinMaxCurve.constantMax = 0.0f;

        l_EmissionModule.rate = l_MinMaxCurve;
	}
	
    //////////////////////////////////////////////////////////////////////////////////////
	void Update()
    {	
        UpdateInterval();
        UpdateFXVisual();

        m_ElapsedTime += Time.deltaTime;

        // If the interval drops from 15 to 1.15 while waiting, the animation fires at once,
        // because the elapsed time already exceeds the new interval.
        if ( m_ElapsedTime >= m_Interval )
        {
            UpdateButtonAnimator();
            m_ElapsedTime = 0.0f;
        }

	}

    //////////////////////////////////////////////////////////////////////////////////////
    void UpdateFXVisual()
    {        
        int l_EmptyCellsCount = Match3.Instance.GameFieldLogic.GetEmptyCellsCount();
        float l_FXRateValue = 0.0f;

        // Example: 2 empty cells give the initial rate, 3 give a rate of 1, and four or more give
        // 0.
        if(l_EmptyCellsCount < 3)
        {
            l_FXRateValue = m_InitialEmissionRate;
        }
        else
            if(l_EmptyCellsCount < 4 )
            {
                l_FXRateValue = 1.0f;
            }

        ParticleSystem.EmissionModule l_EmissionModule = m_FX.emission;

        ParticleSystem.MinMaxCurve l_MinMaxCurve = l_EmissionModule.rate;
        l_MinMaxCurve.constantMin = l_FXRateValue;
        l_MinMaxCurve.constantMax = l_FXRateValue;

        l_EmissionModule.rate = l_MinMaxCurve;
        
    }
    //////////////////////////////////////////////////////////////////////////////////////
    void UpdateButtonAnimator()
    {
        int l_EmptyCellsCount = Match3.Instance.GameFieldLogic.GetEmptyCellsCount();

        // Plays Jump below 4 empty cells and Shake otherwise, each restarted from the beginning on
        // layer 0.
        if (l_EmptyCellsCount < 4)
        {
            m_ButtonAnimator.Play("Jump", 0, 0.0f);
        }
        else
        {
            m_ButtonAnimator.Play("Shake", 0, 0.0f); 
        }
    }

    //////////////////////////////////////////////////////////////////////////////////////
    void UpdateInterval()
    {
        int l_EmptyCellsCount = Match3.Instance.GameFieldLogic.GetEmptyCellsCount();

        // Under 3 empty cells the animation replays every 1.15 seconds, otherwise every 15.
        m_Interval = ( l_EmptyCellsCount < 3 ) ? 1.15f : 15.0f;        
    }
}
