/*
 * Loads text from a file in the streaming assets folder into the Text component on the same object
 * when the object starts. A coroutine adds a temporary FileToMedia loader and checks it every
 * frame until it reports the load as done. It then copies any non-empty result and removes the
 * loader, after which IsLoaded returns true.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using System.IO;

using System.Security.Cryptography;

public class AUtoLoadTxtFromSA : MonoBehaviour
{
    public string m_directory = "";
    public string m_txtName = "";

    private bool m_isLoaded = false;

    private void Start()
    {
        StartCoroutine(LoadTxtCoroutine());
    }

    private IEnumerator LoadTxtCoroutine()
    {
        UnityEngine.UI.Text currentTxt = this.GetComponent<Text>();
        if (currentTxt != null)
        {
            string fullServerName = System.IO.Path.Combine(Application.streamingAssetsPath, m_directory, m_txtName);

            FileToMedia currentLoader = this.gameObject.AddComponent<FileToMedia>();
            currentLoader.GetTextFromStreamingAssets(fullServerName);

            while (!currentLoader.m_mediaIsLoaded)
            {
                yield return null;
            }

            // An empty result leaves the Text's existing content in place.
            if (currentLoader.m_generatedText != "")
            {
                currentTxt.text = currentLoader.m_generatedText;
            }

            Destroy(currentLoader);
        }

        m_isLoaded = true;

        yield return null;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public bool IsLoaded()
    {
        return m_isLoaded;
    }
}
