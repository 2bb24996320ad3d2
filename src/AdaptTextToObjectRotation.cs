/*
 * Each frame, shows one of two strings in a Text field depending on which way a RectTransform is
 * tilted around z, and clears the field while the tilt stays within the threshold.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdaptTextToObjectRotation : MonoBehaviour
{
    [SerializeField] private RectTransform m_objectToAssessRotation;
    [SerializeField] private Text m_textField;

    public string m_mainString; 
    public string m_leftString; 
    public string m_rightString; 

    public float m_minValueToDisplayString = 0f;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (from360toBetween180(m_objectToAssessRotation.rotation.eulerAngles.z) > m_minValueToDisplayString)
        {
            m_textField.text = m_leftString;
        } 
        else if (from360toBetween180(m_objectToAssessRotation.rotation.eulerAngles.z) < - m_minValueToDisplayString)
        {
            m_textField.text = m_rightString;
        }
        else
        {
            m_textField.text = "";
        }
    }

    /// <summary>
    /// Maps a Unity euler angle in the range 0 to 360 onto -180 to 180, so 350 becomes -10 and the
    /// sign gives the side of the tilt.
    /// </summary>
    private float from360toBetween180(float input) {
        if (input > 180f) {
            return input - 360f;
        } else {
            return input;
        }
    }
}
