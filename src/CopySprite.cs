using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Copies the source image's sprite to the destination once, in Start; Update repeats the copy only
/// if the flag is reset.
/// </summary>
public class CopySprite : MonoBehaviour
{
    [SerializeField] private Image m_source;
    [SerializeField] private Image m_dest;

    private bool m_hasBeenCopied;

    // Start is called before the first frame update
    void Start()
    {
        m_dest.sprite = m_source.sprite;
        m_hasBeenCopied = true;
    }

    // Update is called once per frame
    void Update()
    {
        if(!m_hasBeenCopied){
            m_dest.sprite = m_source.sprite;
            m_hasBeenCopied = true;
        }
    }
}
