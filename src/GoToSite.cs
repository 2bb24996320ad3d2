using UnityEngine;

public class GoToSite : MonoBehaviour
{
    [SerializeField] public string m_goToSiteName ="";
    
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SwitchToSite()
    {
        // Opens the configured text as a URL in the system handler.
        Application.OpenURL(m_goToSiteName);
    }
}
