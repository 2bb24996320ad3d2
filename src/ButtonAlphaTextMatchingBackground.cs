using UnityEngine;
using UnityEngine.UI;

public class ButtonAlphaTextMatchingBackground : MonoBehaviour
{
    public Button m_button;
    public Text m_text;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Only the alpha is copied from the button colours, so the text keeps its own hue and
        // fades with the button.
        if (!m_button.IsInteractable()) 
        {
            m_text.color = new Color(m_text.color.r, m_text.color.g, m_text.color.b, m_button.colors.disabledColor.a);
        }
        else
        {
            m_text.color = new Color(m_text.color.r, m_text.color.g, m_text.color.b, m_button.colors.normalColor.a);
        }
    }
}
