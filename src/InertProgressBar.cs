/*
 * Eases an Image's fillAmount toward TargetValue, moving 15% of the remaining gap per fixed
 * 1/60-second step. The first value assigned is applied at once.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class InertProgressBar : MonoBehaviour
{
    private Image m_Image;
    private float m_TimeStep = 1.0f / 60.0f;
    private float m_AccumDt;
    private float m_TargetValue = -1;       

    public float TargetValue
    {
        get
        {
            return m_TargetValue;
        }
        set
        {
            if (m_TargetValue < 0)
            {
                CurrentValue = value;
                m_Image.fillAmount = CurrentValue;
            }
            m_TargetValue = value;
        }
    }

    public float CurrentValue
    {
        get; set;
    }

    void Start()
    {
        m_Image = gameObject.GetComponent<Image>();
        CurrentValue = m_Image.fillAmount = TargetValue;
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
    /// There is no snap, so the bar only approaches the target: from 0 toward 1 it reads 0.15, then
    /// 0.2775. Fill is kept from going below 0.
    /// </summary>
    void LazyUpdate()
    {
        float k = 0.15f;
        float diff = TargetValue - CurrentValue;
        CurrentValue += diff * k;

        m_Image.fillAmount = Mathf.Max(0.0f, CurrentValue);
    }
}
