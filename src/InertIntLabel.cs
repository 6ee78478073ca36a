/*
 * Shows an integer that eases toward TargetValue in fixed 1/60-second steps, so the counting speed
 * does not depend on frame rate. The first value assigned is shown at once instead of being
 * animated.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class InertIntLabel : MonoBehaviour
{
    private Text m_Text;
    private float m_TimeStep = 1.0f / 60.0f;
    private float m_AccumDt;
    /// <summary>
    /// -1 marks "never set", which makes the first assignment snap CurrentValue to it.
    /// </summary>
    private int m_TargetValue = -1;    
    private int m_LastFormattedValue;

    public int TargetValue
    {
        get
        {
            return m_TargetValue;
        }
        set
        {
            if (m_TargetValue < 0)
            {
                m_TargetValue = value;
                CurrentValue = value;
                LazyUpdate();
            }
            m_TargetValue = value;
        }
    }

    public int CurrentValue
    {
        get; set;
    }
   
    void Start()
    {
        m_Text = gameObject.GetComponent<Text>();

        CurrentValue = TargetValue;
        m_Text.text = m_LastFormattedValue.ToString();
        LazyUpdate();
    }

    void Update()
    {
        m_AccumDt += Time.deltaTime;
        while (m_AccumDt >= m_TimeStep)
        {
            m_AccumDt -= m_TimeStep;
            LazyUpdate();
        }
    }

    /// <summary>
    /// Moves 15% of the gap, truncated, until the gap is 1/0.15 (about 6.67) or less, then snaps to
    /// the target. Going from 0 to 100 steps through 15, then 27, and so on.
    /// </summary>
    void LazyUpdate()
    {
        float k = 0.15f;
        float eps = 1.0f / k;
        int diff = TargetValue - CurrentValue;
        CurrentValue += (Mathf.Abs(diff) > eps) ? (int)(diff * k) : diff;

        m_Text.text = CurrentValue.ToString();
    }
}
