using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Animates a fill between 0 and 1, colored by direction, and reports the target value for
/// game-over checks.
/// </summary>
public class GaugeManager : MonoBehaviour
{
    [SerializeField] private Image m_gaugeImage;

    [SerializeField] Color m_selectedColor;
    [SerializeField] Color m_bonusColor;
    [SerializeField] Color m_malusColor;
    [SerializeField] private float m_gaugeSpeed;

    // the start value of the Gauge
    private float m_startValue = 0.5f;
    // the end value of the Gauge
    private float m_endValue = 0.5f;
    // this boolean set to true when the coroutine is processing
    private bool m_isGaugeUpdateCoroutineProcessing;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    // Input value is a percentage change, the result is clamped between 0 and 1
    public void UpdateGaugeValue(float value)
    {
        // update Start value
        m_startValue = m_gaugeImage.fillAmount;
        // Influences are percent points: fill 0.5 with +30 gives 0.8, with -70 gives 0 after
        // clamping. While an update still runs, the change adds to its target, not to the fill.
        m_endValue = (m_isGaugeUpdateCoroutineProcessing ? m_endValue : m_gaugeImage.fillAmount) + value/100.0f;
        if(m_endValue < 0.0f){
            m_endValue = 0.0f;
        } else if (m_endValue > 1.0f)
        {
            m_endValue = 1.0f;
        }
        // A new update while one runs replaces it, so only one coroutine writes the fill.
        StopAllCoroutines();
        StartCoroutine(UpdateGaugeValueCoroutine());
    }

    // update Value with a timelapse
    IEnumerator UpdateGaugeValueCoroutine()
    {
        // Set coroutine is processing notifier : to true
        m_isGaugeUpdateCoroutineProcessing = true;

        float lerpValue = 0;
        // lerpValue go from 0 => 1

        yield return null;
        if(m_startValue > m_endValue)
        {
            // Color the Gauge as malus
            m_gaugeImage.color = m_malusColor;
        }else if(m_startValue < m_endValue)
        {
            // Color the Gauge as bonus
            m_gaugeImage.color = m_bonusColor;
        }

        // Speed is in full transitions per second; the fill ends exactly at m_endValue.
        while (lerpValue < 1)
        {
            m_gaugeImage.fillAmount = Mathf.Lerp(m_startValue, m_endValue, lerpValue);
            lerpValue += Time.deltaTime * m_gaugeSpeed;
            yield return null;
        }
        m_gaugeImage.fillAmount = m_endValue;
        // Back to normal color
        m_gaugeImage.color = Color.white;

        yield return null;
        m_isGaugeUpdateCoroutineProcessing = false;
        yield return null;
    }

    public void WillBeInfluenced(bool influence)
    {
        // if the coroutine is processing : ignore urgent command
        if (m_isGaugeUpdateCoroutineProcessing)
            return;
        if (influence)
        {
            m_gaugeImage.color = m_selectedColor;
        }
        else
        {
            // Back to normal color
            m_gaugeImage.color = Color.white;
        }
    }

    public float GetExpectedEndValue()
    {
        return m_endValue;
    }
}
