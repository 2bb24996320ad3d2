using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// A full-screen cover that fades out once a scene has set itself up, and fades in before the next
/// scene is loaded.
/// </summary>
public class TransitionManager : MonoBehaviour
{
    [SerializeField] private Image m_cover;
    // Alpha per second.
    [SerializeField] private float m_fadeSpeed = 2f;

    private bool m_isEntering = false;
    private string m_sceneToLoad = "";

    // Update is called once per frame
    void Update()
    {
        float alpha = m_cover.color.a;
        if (m_sceneToLoad != "")
        {
            alpha = System.Math.Min(1f, alpha + m_fadeSpeed * Time.deltaTime);
            if (alpha >= 1f)
            {
                SceneManager.LoadScene(m_sceneToLoad);
            }
        }
        else if (m_isEntering)
        {
            alpha = System.Math.Max(0f, alpha - m_fadeSpeed * Time.deltaTime);
        }
        m_cover.color = new Color(m_cover.color.r, m_cover.color.g, m_cover.color.b, alpha);
        m_cover.enabled = alpha > 0f;
    }

    public void EnterNewScene()
    {
        m_isEntering = true;
    }

    /// <summary>
    /// A change already under way ignores later calls.
    /// </summary>
    public void ChangeToScene(string sceneName)
    {
        if (m_sceneToLoad == "")
        {
            m_sceneToLoad = sceneName;
        }
    }

    public bool HasDisapeared()
    {
        return m_cover.color.a <= 0f;
    }
}
