using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the deck's back card sprite once it exists, then stops updating even if it later changes.
/// </summary>
public class ForceBackCardSprite : MonoBehaviour
{

    [SerializeField] private CardsManager m_cardManager;

    [SerializeField] private Image m_cardDisplayImg;

  
    private bool mustUpdateImage=true;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (mustUpdateImage && m_cardManager.m_backCardSprite != null)
        {
            m_cardDisplayImg.sprite = m_cardManager.m_backCardSprite;
            mustUpdateImage = false;
        }  
    }
}
