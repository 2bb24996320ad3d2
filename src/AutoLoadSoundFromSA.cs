/*
 * Plays a music file from the streaming assets folder through the shared MusicManager when the
 * object starts. Start compares the full path with MusicManager.instance.currentName and does
 * nothing if they match. Otherwise a coroutine records the path, waits for a temporary FileToMedia
 * loader, hands any clip to PlayMusic and destroys the loader.
 */
using System.Collections;
using System.Collections.Generic;


using UnityEngine;
using UnityEngine.UI;
using System.IO;

using System.Security.Cryptography;

public class AutoLoadSoundFromSA : MonoBehaviour
{
    public string m_directory = "";
    public string m_soundName = "";

    private bool m_isLoaded = false;

    private void Start()
    {
        // We check if it's the same music than the one that is currently playing
        string fullServerName = System.IO.Path.Combine(Application.streamingAssetsPath, m_directory, m_soundName);
        if (MusicManager.instance.currentName == fullServerName)
        {
            // We don't need to load the music
            return;
        }
        
        StartCoroutine(LoadSoundCoroutine());
    }

    private IEnumerator LoadSoundCoroutine()
    {
        string fullServerName = System.IO.Path.Combine(Application.streamingAssetsPath, m_directory, m_soundName);
        // The name is recorded before the load finishes, so another object asking for the same
        // path in the meantime is stopped by the check in Start.
        MusicManager.instance.currentName = fullServerName;

        FileToMedia currentLoader = this.gameObject.AddComponent<FileToMedia>();
        currentLoader.GetAudioFromStreamingAssets(fullServerName);

        while (!currentLoader.m_mediaIsLoaded)
        {
            yield return null;
        }

        if (currentLoader.m_generatedAudioClip != null)
        {
            MusicManager.instance.PlayMusic(currentLoader.m_generatedAudioClip);
        }

        Destroy(currentLoader);

        m_isLoaded = true;

        yield return null;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
