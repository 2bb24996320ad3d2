/*
 * Moves a UI element up and down without end around its starting height. Start fixes the two
 * turning limits and the speed as percentages of the screen height. Update then shifts the local y
 * by speed times frame time and reverses direction at each limit.
 */
using UnityEngine;

public class AutoUpDown : MonoBehaviour
{
    public float m_speedPercent = 1f;
    public float m_screenPercent = 5f; 
    /// <summary>
    /// Overwritten in Start; the value here only holds before Start runs.
    /// </summary>
    private float m_speed = 20f;

    private RectTransform m_rt;

    private bool m_goUp = true;
    private float m_upLimit;
    private float m_downLimit;

    // Start is called before the first frame update
    void Start()
    {
        m_rt = this.GetComponent<RectTransform>();
        // Example: on a 1000-pixel-high screen with m_screenPercent 5, the limits are 50 above and
        // 50 below the starting local y.
        m_upLimit = m_rt.localPosition.y + Screen.height * m_screenPercent / 100f;
        m_downLimit = m_rt.localPosition.y - Screen.height * m_screenPercent / 100f;
        // Speed is per second: m_speedPercent 1 on that screen gives 10 per second, so one
        // 100-unit sweep takes 10 seconds.
        m_speed = Screen.height * m_speedPercent / 100f;
    }

    // Update is called once per frame
    void Update()
    {
        if (m_goUp) {
            m_rt.localPosition = new Vector3(m_rt.localPosition.x, 
                                              m_rt.localPosition.y + m_speed * Time.deltaTime,
                                              m_rt.localPosition.z);
            if (m_rt.localPosition.y >= m_upLimit)
            {
                m_goUp = false;
                // Snapping to the limit keeps an overshoot from a long frame from pushing the
                // element past its range.
                m_rt.localPosition = new Vector3(m_rt.localPosition.x, 
                                              m_upLimit,
                                              m_rt.localPosition.z);
            }
        }
        else
        {
            m_rt.localPosition = new Vector3(m_rt.localPosition.x, 
                                              m_rt.localPosition.y - m_speed * Time.deltaTime,
                                              m_rt.localPosition.z);
            if (m_rt.localPosition.y <= m_downLimit)
            {
                m_goUp = true;
                m_rt.localPosition = new Vector3(m_rt.localPosition.x, 
                                              m_downLimit,
                                              m_rt.localPosition.z);
            }
        }
    }
}
