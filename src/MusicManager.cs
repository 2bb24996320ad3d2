using UnityEngine;

/// <summary>
/// The one music player of the game, kept across scene loads.
/// </summary>
public class MusicManager : MonoBehaviour
{
    public static MusicManager instance;

    /// <summary>
    /// Path of the music that plays, so a loader can skip a track that already plays.
    /// </summary>
    public string currentName = "";

    [SerializeField] private AudioSource m_audioSource;

    private bool m_isMuted = false;

    void Awake()
    {
        // The copy that a reloaded menu scene brings gives way to the player already there.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void PlayMusic(AudioClip clip)
    {
        m_audioSource.clip = clip;
        m_audioSource.loop = true;
        m_audioSource.Play();
    }

    /// <summary>
    /// Goes through the instance, so a sound button wired to a destroyed copy still works.
    /// </summary>
    public void SwitchMute()
    {
        instance.m_isMuted = !instance.m_isMuted;
        instance.m_audioSource.mute = instance.m_isMuted;
    }

    public bool isMuted()
    {
        return m_isMuted;
    }
}
