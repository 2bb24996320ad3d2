using UnityEngine;
using UnityEngine.SceneManagement;

public class GoToScene : MonoBehaviour
{
    // name of the scene to go to
    [SerializeField] public string m_goToSceneName = "";

    public TransitionManager m_transition;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Goes through the transition instead of loading the scene directly.
    /// </summary>
    public void SwitchScene()
    {


        m_transition.ChangeToScene(m_goToSceneName);
    }


}
